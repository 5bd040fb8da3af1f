/*
 * Serves an object analysis report under the studio report route in two steps. Draw shows the
 * filter form from AnalyzeFilter until the request carries _Filter. After that, Draw builds an
 * ObjectsInfo query and lets AdvObjectConditions turn the submitted fields into a filter clause.
 * It then adds a fixed Deleted condition and a default order, and runs one page of the query into
 * a Matrix grid. The grid's columns link each row to the object's advanced edit page, to a lock
 * action and to the object itself, while the current filter is carried in the grid's URLs. Both
 * steps compile their AdvObjectItem tree with ElementCompiler and wrap it with UltraPage.ShowPage
 * and a back link to the object admin page.
 */
using System;
using System.Text;



internal class ReportObjectAnalyze
{
    /// <summary>
    /// Used in three places: as the target of the filter form, as the prefix of the grid's click
    /// URL, and as an argument to ShowPage. The form target joins it with "/analyze/" through
    /// CreateUrl, while the click URL appends "analyze/" by plain concatenation.
    /// </summary>
    private static string BaseUrl = @"/admin/studio/report/";

    /// <summary>
    /// Returns either the filter form or the report page. The query, the condition items and the
    /// conditions are disposed when the return leaves their using blocks, so everything that reads
    /// them, including compiling the page, happens before the return.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Without a _Filter parameter the filter form is shown instead of the report, so the
        // report only runs after the form is submitted.
        if (BaseDetail.IsNullOrEmpty("_Filter"))
            return AnalyzeFilter(User, RunOption, BaseDetail);

        // The request parameter list is handed to the query here and again to the conditions
        // below; the query's SqlOption and SqlPaging are read from it when the grid is filled.
        using (AdvSql Query = new AdvSql(User, RunOption, SqlSource.Default, "ObjectsInfo", BaseDetail.GetList()))
        using (AdvObjectItems Items = new AdvObjectItems())
        {
            // These items only define how the submitted filter fields are typed and turned into
            // conditions; they are not shown on the page.
            AdvObjectItem Item = Items.Add("ProgramId", ComponentType.TextBox);
            // ProgramId is typed Integer so the chosen program is compared as a number; the five
            // radio items that follow are typed Bit, matching the yes/no radio options on the
            // filter form.
            Item.FieldType = FieldType.Integer;

            Item = Items.Add("ObjectAdmin", ComponentType.RadioOption);
            Item.FieldType = FieldType.Bit;
            // ObjectAdmin is the only item that sets FieldName explicitly; the other radio items
            // set a Title instead.
            Item.FieldName = "ObjectAdmin";

            Item = Items.Add("ObjectSecure", ComponentType.RadioOption);
            Item.FieldType = FieldType.Bit;
            Item.Title = new AdvObjectPart(User.Title(Titles.Protected));

            Item = Items.Add("ObjectTrust", ComponentType.RadioOption);
            Item.FieldType = FieldType.Bit;
            Item.Title = new AdvObjectPart(User.Title(Titles.Trust));

            Item = Items.Add("ObjectHidden", ComponentType.RadioOption);
            Item.FieldType = FieldType.Bit;
            Item.Title = new AdvObjectPart(User.Title(Titles.Hidden));

            Item = Items.Add("ObjectDebug", ComponentType.RadioOption);
            Item.FieldType = FieldType.Bit;
            Item.Title = new AdvObjectPart(User.Title(Titles.Debug));

            // Conditions is built from Items, so every condition item has to be added above before
            // this line. It stays open until the page returns because FilterQuery is used for the
            // query and FilterUrl for the grid's URLs.
            using (AdvObjectConditions Conditions = new AdvObjectConditions(User, RunOption, Items, RunOption.DrawOption, null, BaseDetail.GetList()))
            {
                // The filter conditions are joined with "and" before the fixed Deleted test, so
                // deleted objects are always excluded whatever the filter says.
                Query.AppendQuery(Conditions.FilterQuery, "and");

                Query.Append("Deleted", false, FieldType.Bit);
                // Newest objects come first by id; the orderby columns below let the user change
                // the sort.
                Query.OrderBy = @"ObjectId desc";


                using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page))
                {
                    Page.Items = new AdvObjectItems();

                    // Grid
                    AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.Matrix);
                    Grid.Items = new AdvObjectItems();

                    // The query runs with the paging from the request, so the grid holds one page
                    // of rows, not the whole table.
                    Grid.Data = Application.Query.ExecSQL(User, RunOption, Query.SqlOption, Query.SqlPaging, Query.Create());
                    // The current filter is kept in the grid's filter and click URLs so paging and
                    // sorting repeat the same conditions.
                    Grid.AddAttribute(ItemAttribute.Filter, Conditions.FilterUrl(true));
                    // The Link attribute is set on the grid next to the Click event added below,
                    // which supplies the URL its rows use.
                    Grid.AddAttribute(ItemAttribute.Link, true);

                    // _Filter=true is put back into the click URL so following a grid link stays
                    // on the report instead of dropping to the filter form.
                    Grid.AddEvent(ItemEvent.Click, BaseUrl + @"analyze/?_Filter=true" + Conditions.FilterUrl(true).Replace("?", "&"));

                    #region Grid

                    // Row
                    AdvObjectItem Column = Grid.Items.Add("Row", ComponentType.Sequence);
                    Column.Title = new AdvObjectPart(User.Title(Titles.CurrentPage));
                    Column.Value = new ActionResult("[inc(_Index)]");
                    Column.ItemWidth = 35;
                    Column.Class.Append(PlatformClass.TableSequence);

                    // View
                    Column = Grid.Items.Add("View", ComponentType.HtmlButton, HtmlButtonType.Button);
                    Column.ItemWidth = 30;
                    // The View button's action is only the row's ObjectName placeholder, not
                    // passed through CreateUrl, so the button goes to whatever that name holds as
                    // a path.
                    Column.Action = new ActionResult("[ObjectName]");
                    Column.Title = new AdvObjectPart(User.Language.GetString("View"));
                    Column.Image = User.CreateIcon(RunOption, @"/object/View.png");

                    // Admin
                    Column = Grid.Items.Add("ObjectAdmin", ComponentType.RadioOption);
                    Column.Title = new AdvObjectPart(User.Language.GetString("Protected"));
                    Column.ItemWidth = 30;

                    // The Lock column is a data checkbox whose Save attribute is Checkbox, unlike
                    // the Text save type on the link columns, so its posted value is a checkbox
                    // state.
                    Column = Grid.Items.Add("Lock", ComponentType.DataCheckbox);
                    Column.ItemWidth = 30;

                    // The checkbox posts the row's ObjectId to the lock action, changing the lock
                    // state directly from the grid.
                    Column.Action = User.CreateUrl(RunOption, @"/admin/object/Lock/?ObjectId=[ObjectId]");
                    Column.Title = new AdvObjectPart(User.Language.GetString("Lock"));
                    // The lock image name is built from the row's ObjectLock value, so one icon
                    // file must exist for each value that column can hold.
                    Column.Image = User.CreateIcon(RunOption, @"/images/lock[ObjectLock].png");
                    Column.AddAttribute(ItemAttribute.Save, Ultra_Type.Checkbox);

                    Column = Grid.Items.Add("CategoryTitle", ComponentType.Sequence);
                    Column.Title = new AdvObjectPart(User.Language.GetString("Group"));
                    Column.ItemWidth = 60;

                    // The columns marked "orderby" are CategoryTitle, Name, Title, Url,
                    // ObjectTypeName, ObjectStructure and UpdateDate; Row, View, ObjectAdmin, Lock
                    // and Advance have no such marking.
                    Column.AddAttribute(ItemAttribute.Status, "orderby");

                    // ObjectName
                    Column = Grid.Items.Add("Name", ComponentType.Link);
                    Column.ItemWidth = 170;
                    // Name, Title and Url all open the same advanced edit page for the row's
                    // object.
                    Column.Action = User.CreateUrl(RunOption, @"/admin/object/advance/?ObjectId=[ObjectId]");
                    Column.Title = new AdvObjectPart(User.Language.GetString("name"));
                    Column.Value = new ActionResult(@"[ObjectName]");

                    Column.AddAttribute(ItemAttribute.Status, "orderby");
                    Column.AddAttribute(ItemAttribute.Save, Ultra_Type.Text);
                    // Size is passed as the string "0.7" on the three link columns but as the
                    // number 0.9 on Advance, while Ratio is the number 0.7 on all four; keep the
                    // value types as they are when editing these attributes.
                    Column.AddAttribute(ItemAttribute.Size, "0.7");
                    Column.AddAttribute(ItemAttribute.Ratio, 0.7);

                    // Title
                    Column = Grid.Items.Add("Title", ComponentType.Link);
                    Column.ItemWidth = 170;
                    Column.AddAttribute(ItemAttribute.Status, "orderby");
                    Column.Action = User.CreateUrl(RunOption, @"/admin/object/advance/?ObjectId=[ObjectId]");
                    Column.Title = new AdvObjectPart(User.Language.GetString("Title"));
                    Column.Value = new ActionResult(@"[ObjectTitle]");

                    Column.AddAttribute(ItemAttribute.Save, Ultra_Type.Text);
                    Column.AddAttribute(ItemAttribute.Size, "0.7");
                    Column.AddAttribute(ItemAttribute.Ratio, 0.7);

                    // URL
                    Column = Grid.Items.Add("Url", ComponentType.Link);
                    Column.ItemWidth = 170;
                    Column.AddAttribute(ItemAttribute.Status, "orderby");
                    Column.Action = User.CreateUrl(RunOption, @"/admin/object/advance/?ObjectId=[ObjectId]");
                    Column.Title = new AdvObjectPart(User.Language.GetString("Url"));
                    Column.Value = new ActionResult(@"[ObjectUrl]");
                    Column.AddAttribute(ItemAttribute.Save, Ultra_Type.Text);
                    Column.AddAttribute(ItemAttribute.Size, "0.7");
                    Column.AddAttribute(ItemAttribute.Ratio, 0.7);

                    // Type
                    Column = Grid.Items.Add("ObjectTypeName", ComponentType.Sequence);
                    Column.Title = new AdvObjectPart(User.Language.GetString("Type"));
                    Column.ItemWidth = 60;

                    Column.AddAttribute(ItemAttribute.Status, "orderby");

                    // Structure
                    Column = Grid.Items.Add("ObjectStructure", ComponentType.Sequence);
                    Column.Title = new AdvObjectPart(User.Language.GetString("Structure"));
                    Column.ItemWidth = 60;

                    Column.AddAttribute(ItemAttribute.Status, "orderby");

                    // Update
                    Column = Grid.Items.Add("UpdateDate", ComponentType.DateTime);

                    Column.Title = new AdvObjectPart(User.Language.GetString("Update"));
                    Column.ItemWidth = 60;

                    Column.AddAttribute(ItemAttribute.Status, "orderby");
                    // Besides its DateTime component type, UpdateDate is also given the DateTime
                    // field type, so the value is handled as a date both when shown and when
                    // sorted.
                    Column.FieldType = FieldType.DateTime;

                    // Advance
                    Column = Grid.Items.Add("Advance", ComponentType.HtmlButton, HtmlButtonType.Button);
                    Column.ItemWidth = 30;

                    // Advance opens the same edit page as the Name, Title and Url links, but as an
                    // icon button.
                    Column.Action = User.CreateUrl(RunOption, @"/admin/object/advance/?ObjectId=[ObjectId]");
                    Column.Title = new AdvObjectPart(User.Language.GetString("Advance"));
                    Column.Image = User.CreateIcon(RunOption, @"/object/Advance.png");

                    Column.AddAttribute(ItemAttribute.Save, Ultra_Type.Text);
                    Column.AddAttribute(ItemAttribute.Size, 0.9);
                    Column.AddAttribute(ItemAttribute.Ratio, 0.7);
                    #endregion

                    // PageLinks
                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.LinkList))
                    {
                        PageLinks.Items = new AdvObjectItems();

                        AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Button);
                        Back.Action = User.CreateUrl(RunOption, @"/admin/object/");
                        Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Back.Image = User.CreateIcon(RunOption, @"/object/back.png");

                        // Draw and AnalyzeFilter pass the same page name, BaseUrl, icon and back
                        // link, so the report and the filter form render under the same page
                        // identity.
                        return UltraPage.ShowPage(User, RunOption, "ObjectAnalyze", BaseUrl,
                            ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()),
                            "Object",
                            "", "",
                            PageLinks,
                            BaseDetail);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the filter form only and runs no query. When the form is submitted its fields go back
    /// to Draw, where the condition items defined there decide how each field becomes part of the
    /// query.
    /// </summary>
    private static ActionResult AnalyzeFilter(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page))
        {
            Page.Items = new AdvObjectItems();

            // Filter
            AdvObjectItem Filter = Page.Items.Add("Filter", OrganismType.FormFilter);
            Filter.Items = new AdvObjectItems();
            // The form posts back to the report with _Filter=true so Draw takes the report branch
            // on submit.
            Filter.Action = User.CreateUrl(RunOption,
                BaseUrl, @"/analyze/?_Filter=true;");

            // The form is submitted by Ajax and marked static, so the filter page itself is not
            // reloaded.
            Filter.AddAttribute(ItemAttribute.Ajax, true);
            // Ajax and Static are both set on the form itself, not on its fields, so they apply to
            // the whole submission.
            Filter.AddAttribute(ItemAttribute.Static, true);

            AdvObjectItem PropertySet = Filter.Items.Add("PropertySet", ComponentType.FormCondition);
            PropertySet.Items = new AdvObjectItems();

            PropertySet.Title = new AdvObjectPart(User.Title(Titles.Property));

            // ProgramId here is a data list, while Draw defines it as an Integer text box; the
            // submitted value has to parse as an integer for that condition.
            AdvObjectItem Item = PropertySet.Items.Add("ProgramId", ComponentType.DataList);
            Item.Title = new AdvObjectPart(User.Title(Titles.Program));
            // The program list offers all programs, choosing none by default and ignoring
            // visibility, and FilterAll adds an option to leave the program unfiltered.
            Item.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.NoChoice, ProgramVisible.NoVisible));

            Item.AddAttribute(ItemAttribute.FilterAll, true);

            // ObjectSecurity, ObjectType, ObjectStructure, ObjectCategory and ObjectTag get no
            // Data and no FilterAll here, unlike ProgramId and ObjectPlatform.
            Item = PropertySet.Items.Add("ObjectSecurity", ComponentType.DataList);
            Item.Title = new AdvObjectPart(User.Title(Titles.LockType));

            Item = PropertySet.Items.Add("ObjectPlatform", ComponentType.DataList);
            Item.Title = new AdvObjectPart(User.Title(Titles.Platform));
            // The platform options are generated from the PlatformObject type through
            // UltraData.Create instead of from a query.
            Item.Data = UltraData.Create(User, RunOption, typeof(PlatformObject));

            Item.AddAttribute(ItemAttribute.FilterAll, true);

            Item = PropertySet.Items.Add("ObjectType", ComponentType.DataList);
            Item.Title = new AdvObjectPart(User.Title(Titles.DataType));

            Item = PropertySet.Items.Add("ObjectStructure", ComponentType.DataList);
            Item.Title = new AdvObjectPart(User.Title(Titles.Structure));

            Item = PropertySet.Items.Add("ObjectCategory", ComponentType.DataList);
            Item.Title = new AdvObjectPart(User.Title(Titles.Category));

            Item = PropertySet.Items.Add("ObjectTag", ComponentType.DataList);
            Item.Title = new AdvObjectPart(User.Title(Titles.Tag));

            // SecuritySet
            AdvObjectItem SecuritySet = Filter.Items.Add("SecuritySet", ComponentType.FormCondition);
            SecuritySet.Items = new AdvObjectItems();
            SecuritySet.Title = new AdvObjectPart(User.Title(Titles.LockType));

            Item = SecuritySet.Items.Add("ObjectAdmin", ComponentType.RadioOption);
            Item.Title = new AdvObjectPart(User.Title(Titles.Admin));

            Item.AddAttribute(ItemAttribute.FilterAll, true);

            Item = SecuritySet.Items.Add("ObjectSecure", ComponentType.RadioOption);
            Item.Title = new AdvObjectPart(User.Title(Titles.Protected));

            Item.AddAttribute(ItemAttribute.FilterAll, true);

            Item = SecuritySet.Items.Add("ObjectTrust", ComponentType.RadioOption);
            Item.Title = new AdvObjectPart(User.Title(Titles.Trust));

            Item.AddAttribute(ItemAttribute.FilterAll, true);

            Item = SecuritySet.Items.Add("ObjectHidden", ComponentType.RadioOption);
            Item.Title = new AdvObjectPart(User.Title(Titles.Hidden));

            Item.AddAttribute(ItemAttribute.FilterAll, true);

            // ObjectDebug is the only security option here without FilterAll, so it offers no
            // "all" choice.
            Item = SecuritySet.Items.Add("ObjectDebug", ComponentType.RadioOption);
            Item.Title = new AdvObjectPart(User.Title(Titles.Debug));

            // StatisticsSet
            AdvObjectItem StatisticsSet = Filter.Items.Add("SecuritySet", ComponentType.FormCondition);
            StatisticsSet.Items = new AdvObjectItems();
            StatisticsSet.Title = new AdvObjectPart(User.Title(Titles.LockType));

            // ObjectContent and ObjectCache are data lists with titles only and no Data assigned.
            Item = StatisticsSet.Items.Add("ObjectContent", ComponentType.DataList);
            Item.Title = new AdvObjectPart(User.Title(Titles.Content));

            Item = StatisticsSet.Items.Add("ObjectCache", ComponentType.DataList);
            Item.Title = new AdvObjectPart(User.Title(Titles.Cache));

            // PageLinks
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.LinkList))
            {
                PageLinks.Items = new AdvObjectItems();

                AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Button);
                // The back link returns to the object admin page, the same target as on the report
                // page.
                Back.Action = User.CreateUrl(RunOption, @"/admin/object/");
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = User.CreateIcon(RunOption, @"/object/back.png");

                return UltraPage.ShowPage(User, RunOption, "ObjectAnalyze", BaseUrl,
                    ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()),
                    "Object",
                    "", "",
                    PageLinks,
                    BaseDetail);
            }
        }
    }
}
