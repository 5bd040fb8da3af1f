/*
 * Builds the admin pages that list, edit, save and soft-delete a program's default settings, such
 * as themes, start pages, directories, menu actions and key settings, stored per group in
 * ProgramDefaults rows. Draw is the entry point: it resolves an action word for the request
 * against BaseUrl and routes it to one of five handlers, and any unknown action gets a full page
 * around the ShowDefault grid. Every URL is built from the shared BaseUrl and carries
 * SelectProgram's ProgramId, so each route stays tied to one program. The edit form posts its Save
 * and Delete buttons back under BaseUrl, so they come in again through Draw as "save" and
 * "delete". A successful save or delete calls InitialDefault on the program so it re-initialises
 * its defaults from the stored rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;

// Default Values
internal static class ProgramManageDefault
{
    /// <summary>
    /// Static, so one value is shared by every request handled in this process; callers outside
    /// this class can read it but only this class can assign it.
    /// </summary>
    public static AdvObjectItem DefaultSecurity { get; private set; }

    /// <summary>
    /// Root path for every route built here. CreateUrl and UltraUrl.Combine append "/Insert/",
    /// "/Edit/" or "/delete/" plus a query string, and GetActionType reads the incoming request
    /// relative to this same path.
    /// </summary>
    private static string BaseUrl = "/admin/program/setting/default/";
    // Prepare Draw
    public static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail, Program SelectProgram)
    {
        // The switch is an exact, case-sensitive string match, so the word returned by
        // GetActionType must be "Show" with a capital S and the other actions in lower case;
        // anything else, including null, falls to the default branch.
        string Action = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);
        switch (Action)
        {
            // Returns only the compiled grid fragment, without the toolbar and page frame that the
            // default branch adds around the same content.
            case "Show": return ShowDefault(User, RunOption, BaseDetail, SelectProgram);
            case "base": return BaseDefault(User, RunOption, BaseDetail, SelectProgram);
            // Insert and edit share one form; EditDefault tells them apart only by whether
            // ProgramDefaultId is present and resolves to a stored row.
            case "insert":
            case "edit": return EditDefault(User, RunOption, BaseDetail, SelectProgram);
            case "save": return SaveDefault(User, RunOption, BaseDetail, SelectProgram);
            // Delete takes two requests: the first returns a confirmation prompt, and the second
            // carries Confirm=True and performs the update.
            case "delete": return DeleteDefault(User, RunOption, BaseDetail, SelectProgram);
            // Default Show
            default:
                // The toolbar is disposed when the using block ends, which is after ShowPage has
                // produced its result, so the page must be built inside this block.
                using (AdvObjectItem Toolbar = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    Toolbar.Items = new AdvObjectItems();
                    AdvObjectItem Button = Toolbar.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    // Source picks where Back leads, and ToLower makes the match case-insensitive:
                    // EditDefault's back link sends Source=Detail, which lands on the "detail"
                    // case here.
                    switch (BaseDetail.Get("Source").ToLower())
                    {
                        case "advance":
                            // Coming from the advanced settings page, Back returns to that page
                            // for the same program.
                            Button.Action = User.CreateUrl(RunOption, "/admin/program/setting/advance/default/?ProgramId=" + SelectProgram.ProgramId.ToString());
                            break;

                        case "detail":
                            Button.Action = User.CreateUrl(RunOption, "/admin/program/setting/Detail/?ProgramId=" + SelectProgram.ProgramId.ToString());
                            break;

                        default:
                            // With Source missing or unrecognised, Back goes to the general
                            // program list.
                            Button.Action = User.CreateUrl(RunOption, "/admin/program/setting/list/");
                            break;
                    }
                    Button.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Button.Image = new AdvObjectImage("Back.png");

                    // Reassigning Button only moves the local reference; the Back button already
                    // sits in Toolbar.Items and keeps its settings.
                    Button = Toolbar.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Ultra);
                    Button.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/?ProgramId=" + SelectProgram.ProgramId.ToString());
                    Button.Title = new AdvObjectPart(User.Title(Titles.Insert));
                    Button.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/insert.png"));
                    // SetAccess ties this Insert button to the CanInsert role of the current user
                    // and run options.
                    Button.SetAccess(User, RunOption, AccessRole.CanInsert);
                
                    // ShowDefault is called here to build the page body, so the default branch and
                    // the "Show" action render the same grid.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, "Default", ShowDefault(User, RunOption, BaseDetail, SelectProgram), "User", "", "", Toolbar, BaseDetail);
                }
        }
    }

    /// <summary>
    /// Loads the program's stored defaults through User.Program(...).Defaults, shows them as a
    /// read-only grid with per-row Edit and Delete buttons, or shows an empty-state panel with an
    /// Insert button when there are none.
    /// </summary>
    public static ActionResult ShowDefault(AdvUser User, RunOption RunOption, DetailList BaseDetail, Program SelectProgram)
    {
        using (AdvObjectItem ContentItem = new AdvObjectItem("ShowDefault", ComponentType.Division))
        {
            ContentItem.Items = new AdvObjectItems();
            // DefaultData is disposed when this block ends; the return below runs Compile first,
            // so the grid consumes the data before disposal.
            using (AdvData DefaultData = User.Program(RunOption, SelectProgram.ProgramId).Defaults.ToData(User, RunOption))
            {
                if (!DefaultData.Empty())
                {
                    // Grid columns bind by item name to data columns, so each item name below must
                    // match a column of the defaults data.
                    AdvObjectItem Grid = ContentItem.Items.Add("Grid", ComponentType.Grid);
                    Grid.Items = new AdvObjectItems();
                    Grid.Data = DefaultData;
                    Grid.AddAttribute(ItemAttribute.IsShowFooter, true);
                    // Application.MaxRowCount sets the page size, so a program with more defaults
                    // than that is split across pages.
                    Grid.AddAttribute(ItemAttribute.PagingCount, Application.MaxRowCount);

                    AdvObjectItem GridItem = Grid.Items.Add("Row", ComponentType.Label);
                    // A template expression the compiler resolves per row, not a data column,
                    // giving each row a running number.
                    GridItem.Value = new ActionResult("[inc(_index)]");
                    GridItem.Title = new AdvObjectPart(User.Title(Titles.Row));
                    GridItem.ItemMinWidth = 50;
                    GridItem.ItemWidth = 35;
                    
                    // A SelectLabel shows the lookup title whose value matches the row's value: a
                    // row with BusinessId 3 displays the BusinessName of the Businesses row whose
                    // BusinessId is 3.
                    GridItem = Grid.Items.Add("BusinessId", ComponentType.SelectLabel);
                    GridItem.Title = new AdvObjectPart(User.Title(Titles.Business));
                    GridItem.Data = Application.Businesses.ToData(User, RunOption);
                    GridItem.AddAttribute(ItemAttribute.Title, "BusinessName");
                    GridItem.AddAttribute(ItemAttribute.Value, "BusinessId");
                    GridItem.ItemMinWidth = 75;
                    GridItem.ItemWidth = 100;

                    GridItem = Grid.Items.Add("ProgramId", ComponentType.SelectLabel);
                    GridItem.Title = new AdvObjectPart(User.Title(Titles.Program));
                    GridItem.Data = Application.Programs.ToData(User, RunOption, false, false);
                    GridItem.AddAttribute(ItemAttribute.Title, "ProgramName");
                    GridItem.AddAttribute(ItemAttribute.Value, "ProgramId");
                    GridItem.ItemMinWidth = 75;
                    GridItem.ItemWidth = 100;

                    // The UserId column holds a group id, not a user id, which is why it is looked
                    // up in Groups by GroupId; SaveDefault writes the form's GroupId into UserId.
                    GridItem = Grid.Items.Add("UserId", ComponentType.SelectLabel);
                    GridItem.Title = new AdvObjectPart(User.Title(Titles.Group));
                    GridItem.Data = Application.Groups.ToData(User, RunOption, 0, true);
                    GridItem.AddAttribute(ItemAttribute.Title, "GroupName");
                    GridItem.AddAttribute(ItemAttribute.Value, "GroupId");
                    GridItem.ItemMinWidth = 75;
                    GridItem.ItemWidth = 100;

                    GridItem = Grid.Items.Add("DefaultThemes", ComponentType.Label);
                    GridItem.Title = new AdvObjectPart(User.Title(Titles.DefaultThemes));
                    GridItem.ItemMinWidth = 75;
                    GridItem.ItemWidth = 100;

                    GridItem = Grid.Items.Add("DefaultDirectory", ComponentType.Label);
                    GridItem.Title = new AdvObjectPart(User.Title(Titles.DefaultDirectory));
                    GridItem.ItemMinWidth = 75;
                    GridItem.ItemWidth = 100;

                    GridItem = Grid.Items.Add("DefaultPage", ComponentType.Label);
                    GridItem.Title = new AdvObjectPart(User.Title(Titles.DefaultPage));
                    GridItem.ItemMinWidth = 75;
                    GridItem.ItemWidth = 100;

                    GridItem = Grid.Items.Add("DefaultObject", ComponentType.Label);
                    GridItem.Title = new AdvObjectPart(User.Title(Titles.DefaultObject));
                    GridItem.ItemMinWidth = 100;
                    GridItem.ItemWidth = 100;

                    GridItem = Grid.Items.Add("DefaultComplete", ComponentType.Label);
                    GridItem.Title = new AdvObjectPart(User.Title(Titles.DefaultComplete));
                    GridItem.ItemMinWidth = 100;
                    GridItem.ItemWidth = 100;

                    GridItem = Grid.Items.Add("DefaultService", ComponentType.Label);
                    GridItem.Title = new AdvObjectPart(User.Title(Titles.DefaultService));
                    GridItem.ItemMinWidth = 100;
                    GridItem.ItemWidth = 100;

                    GridItem = Grid.Items.Add("DefaultSecurity", ComponentType.Label);
                    GridItem.Title = new AdvObjectPart(User.Title(Titles.DefaultSecurity));
                    GridItem.ItemMinWidth = 100;
                    GridItem.ItemWidth = 100;

                    GridItem = Grid.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Ultra);
                    // [ProgramDefaultId] is filled in per row: for ProgramId 5 and a row with
                    // ProgramDefaultId 12 the link becomes
                    // .../Edit/?ProgramId=5&ProgramDefaultId=12.
                    GridItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Edit/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&ProgramDefaultId=[ProgramDefaultId]");
                    GridItem.Title = new AdvObjectPart(User.Title(Titles.Edit));
                    GridItem.Image = new AdvObjectImage("Edit.png");
                    GridItem.ItemWidth = 35;
                    GridItem.SetAccess(User, RunOption, AccessRole.CanEdit);
                    // Ultra_Type.Page opens the edit form as a page, while the Delete button below
                    // uses Run.
                    GridItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page);

                    // The Delete column is added only when the run options allow deletion, so
                    // users without that right do not see the column at all.
                    if (RunOption.Access.CanDelete == true)
                    {
                        GridItem = Grid.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
                        // This link carries no Confirm parameter, so DeleteDefault answers it with
                        // a confirmation prompt before deleting anything.
                        GridItem.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&ProgramDefaultId=[ProgramDefaultId]");
                        GridItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
                        GridItem.Image = new AdvObjectImage("Delete.png");
                        GridItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                        GridItem.ItemWidth = 35;
                        GridItem.SetAccess(User, RunOption, AccessRole.CanDelete);
                    }
                }
                else
                {
                     // Reached when the program has no stored defaults; the panel offers the same
                     // Insert route as the toolbar button in Draw.
                     AdvObjectItem EmptyListItem = ContentItem.Items.Add("SuggestionPage", SystemElementType.EmptyState);
                    EmptyListItem.Title = new AdvObjectPart("No Result Found");
                    EmptyListItem.Note = new AdvObjectPart("Get Start by Create New Default ");
                    EmptyListItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/image/insertIcon.png"));

                    EmptyListItem.Items = new AdvObjectItems();
                    AdvObjectItem Btn = EmptyListItem.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Ultra);
                    Btn.Title = new AdvObjectPart(User.Title(Titles.Insert));
                    Btn.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/?ProgramId=" + SelectProgram.ProgramId.ToString());
                    Btn.Class.Append("sp-btn-new");
                    Btn.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page.ToString());
                }

                // ElementCompiler turns the item tree into output using the run's DrawOption;
                // BaseDetail is passed along with it.
                return ElementCompiler.Compile(User, RunOption, ContentItem, RunOption.DrawOption, BaseDetail);
            }
        }
    }

    // Show Default Values base users
    static ActionResult BaseDefault(AdvUser User, RunOption RunOption, DetailList BaseDetail, Program SelectProgram)
    {
        // Builds the column set first as a standalone collection, then reads this program's
        // non-deleted ProgramDefaults rows straight from the business database and attaches the
        // columns only when rows exist.
        using (AdvObjectItems GridItems = new AdvObjectItems())
        {
            // [inc(_Index)] is resolved per row by the compiler as the row number, like the Row
            // column in ShowDefault.
            AdvObjectItem GridItem = GridItems.Add("Row", ComponentType.Label);
            GridItem.Title = new AdvObjectPart(User.Title(Titles.Row));
            GridItem.Value = new ActionResult("[inc(_Index)]");
            GridItem.ItemWidth = 35;

            // As in ShowDefault, UserId stores a group id, so Groups is used as the lookup with
            // GroupName shown for the matching GroupId.
            GridItem = GridItems.Add("UserId", ComponentType.SelectLabel);
            GridItem.Title = new AdvObjectPart(User.Title(Titles.UserId));
            GridItem.Data = Application.Groups.ToData(User, RunOption, 0, true);
            GridItem.AddAttribute(ItemAttribute.Title, "GroupName");
            GridItem.AddAttribute(ItemAttribute.Value, "GroupId");
            GridItem.ItemMinWidth = 75;
            GridItem.ItemWidth = 100;

            GridItem = GridItems.Add("DefaultObject", ComponentType.Label);
            GridItem.Title = new AdvObjectPart(User.Title(Titles.Object));
            GridItem.ItemMinWidth = 100;
            GridItem.ItemWidth = 100;

            GridItem = GridItems.Add("DefaultPage", ComponentType.Label);
            GridItem.Title = new AdvObjectPart(User.Title(Titles.Page));
            GridItem.ItemMinWidth = 100;
            GridItem.ItemWidth = 100;

            GridItem = GridItems.Add("DefaultService", ComponentType.Label);
            GridItem.Title = new AdvObjectPart(User.Title(Titles.Service));
            GridItem.ItemMinWidth = 100;
            GridItem.ItemWidth = 100;

            GridItem = GridItems.Add("DefaultDirectory", ComponentType.Label);
            GridItem.Title = new AdvObjectPart(User.Title(Titles.Directory));
            GridItem.ItemMinWidth = 100;
            GridItem.ItemWidth = 100;

            GridItem = GridItems.Add("DefaultThemes", ComponentType.Label);
            GridItem.Title = new AdvObjectPart(User.Title(Titles.Themes));
            GridItem.ItemMinWidth = 100;
            GridItem.ItemWidth = 100;

            GridItem = GridItems.Add("DefaultBrowse", ComponentType.Label);
            GridItem.Title = new AdvObjectPart(User.Title(Titles.Browse));
            GridItem.ItemMinWidth = 100;
            GridItem.ItemWidth = 100;

            GridItem = GridItems.Add("DefaultComplete", ComponentType.Label);
            GridItem.Title = new AdvObjectPart(User.Title(Titles.Complete));
            GridItem.ItemMinWidth = 100;
            GridItem.ItemWidth = 100;

            GridItem = GridItems.Add("DefaultLogin", ComponentType.Label);
            GridItem.Title = new AdvObjectPart(User.Title(Titles.Login));
            GridItem.ItemMinWidth = 100;
            GridItem.ItemWidth = 100;

            GridItem = GridItems.Add("DefaultKeyActive", ComponentType.Label);
            GridItem.Title = new AdvObjectPart(User.Title(Titles.KeyActive));
            GridItem.ItemMinWidth = 100;
            GridItem.ItemWidth = 100;

            GridItem = GridItems.Add("DefaultKeyTime", ComponentType.Label);
            GridItem.Title = new AdvObjectPart(User.Title(Titles.KeyTime));
            GridItem.ItemMinWidth = 100;
            GridItem.ItemWidth = 100;

            // Delete is offered only to users whose run options allow deletion; here it opens as a
            // Dialog rather than running in place.
            if (RunOption.Access.CanDelete == true) {

                GridItem = GridItems.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
                GridItem.ItemWidth = 35;
                // [ProgramDefaultId] is replaced per row, so each button deletes only its own row
                // within this program.
                GridItem.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&ProgramDefaultId=[ProgramDefaultId]");
                GridItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
                GridItem.Image = new AdvObjectImage("Delete.png");
                GridItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
            }

            // Result gathers the body, either the compiled grid or an error note, before it is
            // wrapped in a page with a toolbar.
            using (ActionResult Result = new ActionResult(ResultType.Success))
            {
                using (AdvObjectItem ResultItem = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    using (SqlOption Option = new SqlOption())
                    {
                        // The query keeps only rows with Deleted=0, so rows soft-deleted by
                        // DeleteDefault disappear from this list. The data is assigned to
                        // ResultItem.Data and to DefaultData together, so the using block disposes
                        // the grid's data when it ends.
                        using (AdvData DefaultData = ResultItem.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option,
                            "Select * From ProgramDefaults where (ProgramId=" + SelectProgram.ProgramId.ToString() + ")and(Deleted=0)"))
                        {
                            // ResultItem.Data is the same object as DefaultData, so this tests the
                            // query result itself.
                            if (!ResultItem.Data.Empty())
                            {
                                ResultItem.AddAttribute(ItemAttribute.IsShowFooter, true);
                                ResultItem.AddAttribute(ItemAttribute.PagingCount, Application.MaxRowCount);
                                // The columns are attached only when rows exist; on the empty path
                                // GridItems stays detached and is disposed by the outer using.
                                ResultItem.Items = GridItems;

                                // Grid
                                Result.Append(ElementCompiler.Compile(User, RunOption, ResultItem, RunOption.DrawOption, BaseDetail));
                            }
                            else
                            {
                                // An empty result is reported as an error note with the
                                // ErrorFindUser message rather than as an empty grid.
                                Result.Append(UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Users),
                                User.Message(Messages.ErrorFindUser), "", "", ""));
                            }

                            using (AdvObjectItem Toolbar = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                            {
                                Toolbar.Items = new AdvObjectItems();
                                GridItem = Toolbar.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                                GridItem.Action = User.CreateUrl(RunOption, "/admin/program/setting/List/");
                                GridItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                                GridItem.Image = new AdvObjectImage("Back.png");

                                // Unlike the other pages, this one uses
                                // Application.DefaultAdminUrl plus "program/setting/view/" as its
                                // base URL instead of BaseUrl.
                                return UltraPage.ShowPage(User, RunOption, Application.DefaultAdminUrl + "program/setting/view/", "Setting", Result, "User", "", "", Toolbar, BaseDetail);
                            }
                        }
                    }
                }
            }
        }
    }

    // Delete Default Values
    static ActionResult DeleteDefault(AdvUser User, RunOption RunOption, DetailList BaseDetail, Program SelectProgram)
    {
        // ProgramDefaultId
        using (SqlOption Option = new SqlOption())
        {
            // Exist Param
            if (BaseDetail["Confirm"] != null)
            {
                // User's answer
                if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()) == true)
                {
                    // Reached only on the second request, when Confirm is present and CheckBoolean
                    // reads it as true; the first request, without Confirm, gets ShowConfirm
                    // pointing back to /delete/ with Confirm=True. If the id is not numeric,
                    // TryParse leaves 0 and the update targets ProgramDefaultId=0.
                    long ProgramDefaultId;
                    long.TryParse(BaseDetail["ProgramDefaultId"].ToString(), out ProgramDefaultId);

                    // Delete
                    long ResultId = User.Business(RunOption).Query().RunSQL(
                        User,
                        RunOption,
                        Option,
                        "Update top(1) ProgramDefaults Set Deleted=1 where (ProgramDefaultId=" + ProgramDefaultId.ToString() + ")and(ProgramId=" + SelectProgram.ProgramId.ToString() + ")").ResultId;

                    // The update is a soft delete: it sets Deleted=1 on at most one row and
                    // matches both the id and this ProgramId, so an id belonging to another
                    // program changes nothing. A positive ResultId counts as success; for
                    // ProgramDefaultId 12 under ProgramId 5, that row is flagged.
                    if (ResultId > 0)
                    {
                        // Reset Default value
                        int BusinessId = 0;
                        // Business scoping follows the same rule as SaveDefault: 0 while
                        // Application.IsCheckBusiness is off, otherwise the current business's id.
                        if (Application.IsCheckBusiness == true)
                        {
                            BusinessId = User.Business(RunOption).BusinessId;
                        }

                        // Re-initialises the program's defaults so the flagged row no longer takes
                        // effect, mirroring the step after a successful save.
                        User.Program(RunOption, SelectProgram.ProgramId).InitialDefault(User, RunOption);

                        // Append chains two scripts: the success notice shows first, then the
                        // browser moves to the defaults list for the same program.
                        return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessDelete), "").Append(
                            JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/?ProgramId=" + SelectProgram.ProgramId.ToString()), ""));
                    }
                    else
                    {
                        // Reached when RunSQL reports no positive ResultId, for example when no
                        // row matches the id and program pair.
                        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
                    }
                }
                else
                {
                    // User did not confirm
                    return JavaScript.ShowNotice(LogType.Information, User.Message(Messages.CancelSave), User.Message(Messages.CancelWithUser), "");
                }
            }
            else
            {
                // Show Page
                return JavaScript.ShowConfirm(UltraUrl.Combine(BaseUrl, "/delete/?Confirm=True&&ProgramId=" + SelectProgram.ProgramId.ToString() + "&ProgramDefaultId=" + BaseDetail["ProgramDefaultId"].ToString()));
            }
        }
    }

    // Show Edit Default Values
    public static ActionResult EditDefault(AdvUser User, RunOption RunOption, DetailList BaseDetail, Program SelectProgram)
    {
        // Default comes from ProgramDefaultControl.Get when ProgramDefaultId is present; when it
        // is absent or Get returns null, a fresh ProgramDefault is used, so insert and edit share
        // this form.
        ProgramDefault Default = null;
        if (BaseDetail.IsNullOrEmpty("ProgramDefaultId") == false)
        {
            Default = ProgramDefaultControl.Get(User, RunOption, BaseDetail["ProgramDefaultId"].ToString());
        }
        if (Default == null)
        {
            Default = new ProgramDefault();
        }

        // Show Manage Form
        using (AdvObjectItem FormItem = new AdvObjectItem("Form", ComponentType.Form))
        {
            FormItem.Items = new AdvObjectItems();
            // The form posts under BaseUrl, and the Save and Delete buttons add "/save/" and
            // "/delete/", which Draw routes to SaveDefault and DeleteDefault.
            FormItem.Action = new ActionResult(BaseUrl);

            // The id travels in a hidden field so that the save and delete requests know which row
            // the form was opened for; a fresh object writes whatever ProgramDefaultId it holds.
            AdvObjectItem HiddenItem = FormItem.Items.Add("ProgramDefaultId", ComponentType.Hidden);
            HiddenItem.Value = new ActionResult(Default.ProgramDefaultId.ToString());

            HiddenItem = FormItem.Items.Add("ProgramId", ComponentType.Hidden);
            HiddenItem.Value = new ActionResult(SelectProgram.ProgramId.ToString());
            // ProgramId is required, so the form always posts the program it belongs to.
            HiddenItem.ItemIsRequired = true;

            // The field is named GroupId but starts from Default.UserId; SaveDefault reads GroupId
            // back and stores it in UserId, closing the round trip.
            AdvObjectItem FormItem2 = FormItem.Items.Add("GroupId", ComponentType.Select);
            FormItem2.Title = new AdvObjectPart(User.Title(Titles.Group));
            FormItem2.Value = new ActionResult(Default.UserId.ToString());
            // Group choices come from the current business's groups, while the list grids look
            // names up in Application.Groups.
            FormItem2.Data = User.Business(RunOption).Groups.ToData(User, RunOption, 0, true);
            FormItem2.AddAttribute(ItemAttribute.Title, "GroupName");
            FormItem2.AddAttribute(ItemAttribute.Value, "GroupId");
            FormItem2.ItemIsRequired = true;

            // Tabs
            AdvObjectItem TabsItem = FormItem.Items.Add("TabList", ComponentType.TabList);
            // Fields are split over three tabs, Global, Web and App; the menu and key fields added
            // later sit directly on the form, outside the tabs.
            TabsItem.Items = new AdvObjectItems();

            // Global Tab
            AdvObjectItem TabItem = TabsItem.Items.Add("TabGlobal", ComponentType.Tab);
            TabItem.Title = new AdvObjectPart(User.Title(Titles.Global));
            TabItem.Items = new AdvObjectItems();

            AdvObjectItem Item = TabItem.Items.Add("DefaultDirectory", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.DefaultDirectory));
            Item.Value = new ActionResult(Default.DefaultDirectory);
            Item.Class.Append("sp-ltr");
            // Each input spans ColCount 6 and carries the sp-ltr class; the same pair is set on
            // most fields below.
            Item.AddAttribute(ItemAttribute.ColCount, 6);
            Item.Note = new AdvObjectPart("Default Directory");

            Item = TabItem.Items.Add("DefaultNotification", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.DefaultNotification));
            Item.Value = new ActionResult(Default.DefaultNotification);
            Item.Class.Append("sp-ltr");
            Item.AddAttribute(ItemAttribute.ColCount, 6);


            Item = TabItem.Items.Add("DefaultSecurity", ComponentType.Select);
            Item.Title = new AdvObjectPart(User.Title(Titles.DefaultSecurity));
            // The enum is cast to int before ToString, so the select's value is the numeric
            // member: a member with value 2 is posted as "2". The options come from Code.ToData
            // over the UserSecurity type.
            Item.Value = new ActionResult(((int)Default.DefaultSecurity).ToString());
            Item.Class.Append("sp-ltr");
            Item.AddAttribute(ItemAttribute.ColCount, 6);
            Item.Data = Code.ToData(User, RunOption, typeof(UserSecurity));

            Item = TabItem.Items.Add("DefaultSelectProgram", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.SelectProgram));
            Item.Value = new ActionResult(Default.DefaultSelectProgram);
            Item.Class.Append("sp-ltr");
            Item.AddAttribute(ItemAttribute.ColCount, 6);
            Item.Note = new AdvObjectPart("Default Action for Select Program");

            Item = TabItem.Items.Add("DefaultSelectBusiness", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.SelectBusiness));
            Item.Value = new ActionResult(Default.DefaultSelectBusiness);
            Item.Class.Append("sp-ltr");
            Item.AddAttribute(ItemAttribute.ColCount, 6);
            Item.Note = new AdvObjectPart("Default Action for Select business");

            #region Web
            // Web Tab
            TabItem = TabsItem.Items.Add("TabWeb", ComponentType.Tab);
            TabItem.Title = new AdvObjectPart(User.Title(Titles.Web));
            TabItem.Items = new AdvObjectItems();

            // Name serves as both title and value, so the stored DefaultThemes value is the
            // theme's name as listed by AdvThemes.
            Item = TabItem.Items.Add("DefaultThemes", ComponentType.Select);
            Item.Title = new AdvObjectPart(User.Title(Titles.DefaultThemes));
            Item.Value = new ActionResult(Default.DefaultThemes);
            Item.Data = AdvThemes.ToData(User, RunOption, true);
            Item.AddAttribute(ItemAttribute.ColCount, 6);
            Item.AddAttribute(ItemAttribute.Title, "Name");
            Item.AddAttribute(ItemAttribute.Value, "Name");
            Item.Note = new AdvObjectPart("Default Web Themes(for login user)");
            // Marked required, like the App tab's theme select below.
            Item.ItemIsRequired = true;

            Item = TabItem.Items.Add("DefaultPage", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.DefaultPage));
            Item.Value = new ActionResult(Default.DefaultPage);
            Item.Class.Append("sp-ltr");
            Item.AddAttribute(ItemAttribute.ColCount, 6);
            Item.Note = new AdvObjectPart("First page login web");

            Item = TabItem.Items.Add("DefaultObject", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.DefaultObject));
            Item.Value = new ActionResult(Default.DefaultObject);
            Item.Class.Append("sp-ltr");
            Item.AddAttribute(ItemAttribute.ColCount, 6);


            Item = TabItem.Items.Add("DefaultBrowse", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.DefaultBrowse));
            Item.Value = new ActionResult(Default.DefaultBrowse);
            Item.Class.Append("sp-ltr");
            Item.AddAttribute(ItemAttribute.ColCount, 6);
            Item.Note = new AdvObjectPart("Start of Compile Page");


            
            Item = TabItem.Items.Add("DefaultComplete", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.DefaultComplete));
            Item.Value = new ActionResult(Default.DefaultComplete);
            Item.Class.Append("sp-ltr");
            Item.AddAttribute(ItemAttribute.ColCount, 6);
            Item.Note = new AdvObjectPart("End of Compile Page");


            Item = TabItem.Items.Add("DefaultLogin", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.DefaultLogin));
            Item.Value = new ActionResult(Default.DefaultLogin);
            Item.Class.Append("sp-ltr");
            Item.AddAttribute(ItemAttribute.ColCount, 6);

            Item = TabItem.Items.Add("DefaultAlert", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.DefaultAlert));
            Item.Value = new ActionResult(Default.DefaultAlert);
            Item.Class.Append("sp-ltr");
            Item.AddAttribute(ItemAttribute.ColCount, 6);
            Item.Note = new AdvObjectPart("Default Alert Action(Run top of page)");

            Item = TabItem.Items.Add("DefaultBegin", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.DefaultBegin));
            Item.Value = new ActionResult(Default.DefaultBegin);
            Item.Class.Append("sp-ltr");
            Item.AddAttribute(ItemAttribute.ColCount, 6);
            #endregion

            #region App
            // Client Tab
            TabItem = TabsItem.Items.Add("TabApp", ComponentType.Tab);
            TabItem.Title = new AdvObjectPart(User.Title(Titles.App));
            TabItem.Items = new AdvObjectItems();

            // Uses the same AdvThemes list as the web theme select, also stored by name.
            Item = TabItem.Items.Add("DefaultAppThemes", ComponentType.Select);
            Item.Title = new AdvObjectPart(User.Title(Titles.DefaultAppThemes));
            Item.Value = new ActionResult(Default.DefaultAppThemes);
            Item.Data = AdvThemes.ToData(User, RunOption, true);
            Item.AddAttribute(ItemAttribute.ColCount, 6);
            Item.AddAttribute(ItemAttribute.Title, "Name");
            Item.AddAttribute(ItemAttribute.Value, "Name");
            Item.Note = new AdvObjectPart("Default Web App Themes(for login user)");
            Item.ItemIsRequired = true;

            Item = TabItem.Items.Add("DefaultWebApp", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.DefaultLogin));
            Item.Value = new ActionResult(Default.DefaultWebApp);
            Item.Class.Append("sp-ltr");
            Item.AddAttribute(ItemAttribute.ColCount, 6);
            Item.Note = new AdvObjectPart("First page login web App");
            #endregion



            // Manage Menus
            Item = FormItem.Items.Add("DefaultQuickMenu", ComponentType.TextBox);
            // The four menu fields hold actions that, per their notes, take the place of the
            // platform's own menu actions.
            Item.Title = new AdvObjectPart(User.Title(Titles.QuickMenu));
            Item.Value = new ActionResult(Default.DefaultQuickMenu);
            Item.Class.Append("sp-ltr");
            Item.AddAttribute(ItemAttribute.ColCount, 6);
            Item.Note = new AdvObjectPart("Default Quick Menu Action(Replace platform Action)");

            Item = FormItem.Items.Add("DefaultMainMenu", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.MainMenu));
            Item.Value = new ActionResult(Default.DefaultMainMenu);
            Item.Class.Append("sp-ltr");
            Item.AddAttribute(ItemAttribute.ColCount, 6);
            Item.Note = new AdvObjectPart("Default MainMenu Menu Action(Replace platform Action)");

            Item = FormItem.Items.Add("DefaultProfileMenu", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.ProfileMenu));
            Item.Value = new ActionResult(Default.DefaultProfileMenu);
            Item.Class.Append("sp-ltr");
            Item.AddAttribute(ItemAttribute.ColCount, 6);
            Item.Note = new AdvObjectPart("Default Profile Menu Action(Replace platform Action)");

            Item = FormItem.Items.Add("DefaultApplicationMenu", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.ApplicationMenu));
            Item.Value = new ActionResult(Default.DefaultApplicationMenu);
            Item.Class.Append("sp-ltr");
            Item.AddAttribute(ItemAttribute.ColCount, 6);
            Item.Note = new AdvObjectPart("Default Application Menu Action(Replace platform Action)");

            // Manage Keys
            Item = FormItem.Items.Add("DefaultKeyActive", ComponentType.CheckBox);
            // DefaultKeyActive is a checkbox, while DefaultKeyTime below is free text.
            Item.Title = new AdvObjectPart(User.Title(Titles.DefaultKeyActive));
            Item.Value = new ActionResult(Default.DefaultKeyActive);
            Item.Class.Append("sp-ltr");
            Item.AddAttribute(ItemAttribute.ColCount, 6);

            Item = FormItem.Items.Add("DefaultKeyTime", ComponentType.TextBox);
            Item.Title = new AdvObjectPart(User.Title(Titles.DefaultKeyTime));
            Item.Value = new ActionResult(Default.DefaultKeyTime);
            Item.Class.Append("sp-ltr");
            Item.AddAttribute(ItemAttribute.ColCount, 6);

            // Setup Format
            Item = FormItem.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
            // Run with target divFormGlobal places the save response, a JavaScript notice, into
            // that division so the form stays on screen.
            Item.Title = new AdvObjectPart(User.Title(Titles.Save));
            Item.Action = new ActionResult("/save/");
            Item.Class.Append("sp-btn-save");
            Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            Item.AddAttribute(ItemAttribute.Ultra_Target, "divFormGlobal");

            Item = FormItem.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Form);
            Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
            // The form posts no Confirm field, so the first answer from DeleteDefault is the
            // confirmation prompt, and the actual delete follows only after the user confirms.
            Item.Action = new ActionResult("/delete/");

            Item.Class.Append("sp-btn-delete");
            // divFormGlobal is added to the form right after this button, so both Save and Delete
            // render into it.
            Item.AddAttribute(ItemAttribute.Ultra_Target, "divFormGlobal");
            Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

            // message
            FormItem.Items.Add("divFormGlobal", ComponentType.Division);


            using (AdvObjectItem Toolbar = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                Toolbar.Items = new AdvObjectItems();
                AdvObjectItem ToolbarItem = Toolbar.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                // Source=Detail makes the defaults page that opens here point its own Back button
                // at the program detail page.
                ToolbarItem.Action = User.CreateUrl(RunOption, BaseUrl, "/?Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
                ToolbarItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                ToolbarItem.Image = new AdvObjectImage("Back.png");
 
                // Shares the name "Back" with the button above, but its target is the
                // initial-settings page.
                ToolbarItem = Toolbar.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                ToolbarItem.Action = User.CreateUrl(RunOption, "/admin/program/setting/initial/");
                ToolbarItem.Title = new AdvObjectPart(User.Title(Titles.Initial));
                ToolbarItem.Image = new AdvObjectImage("initial.png");

                // The form is compiled with null in the slot between DrawOption and BaseDetail,
                // then wrapped in a page titled with the UserSetting title.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.UserSetting), ElementCompiler.Compile(User, RunOption, FormItem, RunOption.DrawOption, null, BaseDetail), "Setting", "", "", "", Toolbar, BaseDetail);
            }
        }
    }

    // Show all default values 
    public static ActionResult TotalDefault(AdvUser User, RunOption RunOption, DetailList BaseDetail, Program SelectProgram)
    {
        // Builds an editable grid with one row per group: non-deleted ProgramDefaults rows for
        // this program and business are merged into the matching group rows, and each row can be
        // saved or deleted in place.
        using (AdvData GroupData = User.Business(RunOption).Groups.ToData(User, RunOption, 0, true))
        {
            // Holds the row whose UserId is "0", the default for all users; the finally block
            // disposes whatever instance it holds last.
            DetailList DefaultDetail = new DetailList();

            // build Datatable
            try
            {
                using (SqlOption Option = new SqlOption())
                {
                    using (AdvSql Sql = new AdvSql("ProgramDefaults"))
                    {
                        // Conditions are combined by AdvSql: this program, this business scope and
                        // Deleted false.
                        Sql.Append("ProgramId", SelectProgram.ProgramId, FieldType.Integer, "=");
                        // With business checking on, only the current user's business rows are
                        // read; otherwise rows stored with BusinessId 0, as SaveDefault writes
                        // them in that mode.
                        if (Application.IsCheckBusiness)
                        {
                            Sql.Append("BusinessId", User.BusinessId, FieldType.Integer, "=");
                        }
                        else
                        {
                            Sql.Append("BusinessId", 0, FieldType.Integer, "=");
                        }
                        // No operator is given for Deleted, unlike the integer conditions, which
                        // pass "=".
                        Sql.Append("Deleted", false, FieldType.Boolean);

                        // The statement and its option both come from AdvSql.
                        using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create()))
                        {
                            // With no rows, the group rows keep only their own columns and the
                            // grid's editable cells have no stored values to show.
                            if (Data != null && Data.Count > 0)
                            {
                                // Create rows
                                foreach (AdvDataRow PrefixRow in Data)
                                {
                                    // All User Default Value
                                    if (PrefixRow["UserId"].ToString() == "0")
                                    {
                                        // Each UserId "0" row replaces DefaultDetail, so if there
                                        // are several such rows the last one read wins.
                                        DefaultDetail = PrefixRow.ToDetailList();
                                    }
                                    // Group Value
                                    else
                                    {
                                        // Every default row is compared with every group, rows
                                        // times groups comparisons. Ids are compared as strings: a
                                        // default row with UserId 4 matches the group with GroupId
                                        // 4.
                                        if (GroupData != null && GroupData.Count > 0)
                                        {
                                            foreach (AdvDataRow GroupRow in GroupData)
                                            {
                                                if (GroupRow["GroupId"].ToString() == PrefixRow["UserId"].ToString())
                                                {
                                                    // Add Columns
                                                    if (PrefixRow.Columns != null && PrefixRow.Columns.Count > 0)
                                                    {
                                                        foreach (string NewColumn in PrefixRow.Columns)
                                                        {
                                                            // Copies every column of the default row onto the
                                                            // group row, including ProgramDefaultId, which the
                                                            // row's delete button reads.
                                                            GroupRow.Add(NewColumn, PrefixRow[NewColumn]);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Bound to GroupData, which now carries the merged defaults, so there is one
                // editable row per group whether or not it has stored defaults.
                using (AdvObjectItem GridItem = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    GridItem.Items = new AdvObjectItems();
                    GridItem.Data = GroupData;
                    GridItem.AddAttribute(ItemAttribute.Form_Action, BaseUrl);
                    GridItem.ItemMode = InputMode.Editable;

                    AdvObjectItem GridItem2 = GridItem.Items.Add("Row", ComponentType.Label);
                    GridItem2.Title = new AdvObjectPart(User.Title(Titles.Row));
                    GridItem2.Value = new ActionResult("[inc(_Index)]");
                    GridItem2.ItemWidth = 35;

                    GridItem2 = GridItem.Items.Add("ProgramId", ComponentType.Hidden);
                    GridItem2.Value = new ActionResult(SelectProgram.ProgramId.ToString());
                    // No Value is set, so each row's GroupId comes from the bound group data, and
                    // that is the GroupId SaveDefault reads.
                    GridItem2 = GridItem.Items.Add("GroupId", ComponentType.Hidden);

                    GridItem2 = GridItem.Items.Add("GroupName", ComponentType.Label);
                    GridItem2.Title = new AdvObjectPart(User.Title(Titles.GroupName));
                    GridItem2.ItemWidth = 50;

                    GridItem2 = GridItem.Items.Add("DefaultThemes", ComponentType.Select);
                    GridItem2.Title = new AdvObjectPart(User.Title(Titles.DefaultThemes));
                    GridItem2.ItemWidth = 70;
                    GridItem2.ItemMode = InputMode.Editable;
                    GridItem2.Data = AdvThemes.ToData(User, RunOption, true);
                    GridItem2.AddAttribute(ItemAttribute.Title, "Name");
                    GridItem2.AddAttribute(ItemAttribute.Value, "Name");

                    GridItem2 = GridItem.Items.Add("DefaultAppThemes", ComponentType.Select);
                    GridItem2.Title = new AdvObjectPart(User.Title(Titles.DefaultAppThemes));
                    GridItem2.ItemWidth = 70;
                    GridItem2.ItemMode = InputMode.Editable;
                    GridItem2.Data = AdvThemes.ToData(User, RunOption, true);
                    GridItem2.AddAttribute(ItemAttribute.Title, "Name");
                    GridItem2.AddAttribute(ItemAttribute.Value, "Name");

                    GridItem2 = GridItem.Items.Add("DefaultDirectory", ComponentType.TextBox);
                    GridItem2.Title = new AdvObjectPart(User.Title(Titles.DefaultDirectory));
                    GridItem2.ItemWidth = 100;
                    GridItem2.ItemMode = InputMode.Editable;

                    GridItem2 = GridItem.Items.Add("DefaultPage", ComponentType.TextBox);
                    GridItem2.Title = new AdvObjectPart(User.Title(Titles.DefaultPage));
                    GridItem2.ItemWidth = 100;
                    GridItem2.ItemMode = InputMode.Editable;

                    GridItem2 = GridItem.Items.Add("DefaultWebApp", ComponentType.TextBox);
                    GridItem2.Title = new AdvObjectPart(User.Title(Titles.DefaultWebApp));
                    GridItem2.ItemWidth = 100;
                    GridItem2.ItemMode = InputMode.Editable;


                    GridItem2 = GridItem.Items.Add("DefaultObject", ComponentType.TextBox);
                    GridItem2.Title = new AdvObjectPart(User.Title(Titles.DefaultObject));
                    GridItem2.ItemWidth = 70;
                    GridItem2.ItemMode = InputMode.Editable;

                    GridItem2 = GridItem.Items.Add("DefaultBrowse", ComponentType.TextBox);
                    GridItem2.Title = new AdvObjectPart(User.Title(Titles.DefaultBrowse));
                    GridItem2.ItemWidth = 70;
                    GridItem2.ItemMode = InputMode.Editable;

                    GridItem2 = GridItem.Items.Add("DefaultComplete", ComponentType.TextBox);
                    GridItem2.Title = new AdvObjectPart(User.Title(Titles.DefaultComplete));
                    GridItem2.ItemWidth = 70;
                    GridItem2.ItemMode = InputMode.Editable;

                    GridItem2 = GridItem.Items.Add("DefaultLogin", ComponentType.TextBox);
                    GridItem2.Title = new AdvObjectPart(User.Title(Titles.DefaultLogin));
                    GridItem2.ItemWidth = 70;
                    GridItem2.ItemMode = InputMode.Editable;

                    GridItem2 = GridItem.Items.Add("DefaultAlert", ComponentType.TextBox);
                    GridItem2.Title = new AdvObjectPart(User.Title(Titles.DefaultAlert));
                    GridItem2.ItemWidth = 70;
                    GridItem2.ItemMode = InputMode.Editable;

                    GridItem2 = GridItem.Items.Add("Actions", ComponentType.Buttons);
                    GridItem2.ItemWidth = 50;
                    GridItem2.Title = new AdvObjectPart(User.Title(Titles.Actions));
                    GridItem2.Items = new AdvObjectItems();

                    // Posts the row as a form to "/save/". The row supplies all nine fields
                    // SaveDefault checks for: GroupId, DefaultThemes, DefaultDirectory,
                    // DefaultPage, DefaultObject, DefaultBrowse, DefaultComplete, DefaultLogin and
                    // DefaultAlert.
                    AdvObjectItem GridItem3 = GridItem2.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
                    GridItem3.Title = new AdvObjectPart(User.Title(Titles.Save));
                    GridItem3.Action = new ActionResult("/save/");
                    GridItem3.ItemWidth = 35;
                    GridItem3.AddAttribute(ItemAttribute.Type, Ultra_Model.Form.ToString());
                    GridItem3.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

                    GridItem3 = GridItem2.Items.Add("delete", ComponentType.Button, HtmlButtonType.Ultra);
                    GridItem3.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    // The id is written with a check(...,int) template expression, resolved per
                    // row, instead of the plain [ProgramDefaultId] placeholder used in the other
                    // grids.
                    GridItem3.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&ProgramDefaultId=[check(ProgramDefaultId,int)]");
                    GridItem3.ItemWidth = 35;
                    GridItem3.AddAttribute(ItemAttribute.Ultra_Target, "divFormGlobal");
                    GridItem3.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

                    // divFormGlobal sits inside the Actions cell, where both row buttons direct
                    // their responses.
                    GridItem2.Items.Add("divFormGlobal", ComponentType.Division);

                    using (AdvObjectItem Toolbar = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        Toolbar.Items = new AdvObjectItems();
                        GridItem3 = Toolbar.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        GridItem3.Action = User.CreateUrl(RunOption, "/admin/program/setting/");
                        GridItem3.Title = new AdvObjectPart(User.Title(Titles.Back));
                        GridItem3.Image = new AdvObjectImage("Back.png");
 
                        GridItem3 = Toolbar.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        GridItem3.Action = User.CreateUrl(RunOption, "/admin/program/setting/initial/");
                        GridItem3.Title = new AdvObjectPart(User.Title(Titles.Initial));
                        GridItem3.Image = new AdvObjectImage("initial.png");

                        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.UserSetting), ElementCompiler.Compile(User, RunOption, GridItem, RunOption.DrawOption, null, BaseDetail), "Setting", "", "", "", Toolbar, BaseDetail);
                    }
                }
            }
            finally
            {
                // Runs on every exit from the try, including the return inside it, so
                // DefaultDetail is always disposed.
                DefaultDetail.Dispose();
            }
        }
    }

    /// <summary>
    /// Shows the "User" page from Application.SettingPages, compiled against the business's group
    /// data, and admits only administrators.
    /// </summary>
    static ActionResult ViewSetting(AdvUser User, RunOption RunOption, DetailList BaseDetail, Program SelectProgram)
    {
        // Non-administrators get a prolog error and nothing else is built.
        if (!User.IsAdministrator)
        {
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.UnKnown,
                Titles.Setting, Messages.ErrorNotAuthority, "User Base Setting");
        }
        // The page comes back as markup text and is compiled next as a template.
        ActionResult Setting = Application.SettingPages.ShowPage(User, RunOption, BaseDetail, "User");

        using (Ultra GroupUltra = new Ultra(Setting.ToString()))
        {
            // Compile fills the template from the group data and its result replaces Setting; the
            // Ultra parser is disposed right after.
            Setting = GroupUltra.Compile(User, RunOption, User.Business(RunOption).Groups.ToData(User, RunOption, 0, true), null, BaseDetail);
        }
        using (AdvObjectItem Toolbar = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            Toolbar.Items = new AdvObjectItems();

            AdvObjectItem Button = Toolbar.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            // Back returns to this program's defaults list.
            Button.Action = User.CreateUrl(RunOption, BaseUrl, "/?ProgramId=" + SelectProgram.ProgramId.ToString());
            Button.Title = new AdvObjectPart(User.Title(Titles.Back));
            Button.Image = new AdvObjectImage("Back.png");

            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Setting), Setting, "setting", "", "", "", Toolbar, BaseDetail);
        }
    }

    static ActionResult SaveDefault(AdvUser User, RunOption RunOption, DetailList BaseDetail, Program SelectProgram)
    {
        ActionMessage Message;
        // CheckParam needs all nine named fields; when any is missing it returns false and fills
        // Message with a note that is appended to the error shown to the user.
        if (!Application.CheckParam(BaseDetail, new string[] {
            "GroupId", "DefaultThemes", "DefaultDirectory", "DefaultPage", "DefaultObject", "DefaultBrowse", "DefaultComplete", "DefaultLogin", "DefaultAlert"
        }, out Message))
        {
            // Logs a warning with ResultType.NotFindField before answering, so the missing fields
            // are recorded on the server as well.
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.NotFindField, Titles.Setting, Messages.ErrorNotEnoughParam, "");
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorNotEnoughParam) + Message.Note.ToString(), "");
        }

        // Stays 0 when GroupId is null or not numeric: "7" gives 7 and "abc" gives 0, which saves
        // the row as the all-users default that TotalDefault looks for under UserId "0".
        int GroupId = 0;
        if (BaseDetail.IsNull("GroupId") == false)
        {
            int NewGroupId;
            if (int.TryParse(BaseDetail["GroupId"].ToString(), out NewGroupId) == true)
            {
                GroupId = NewGroupId;
            }
        }
        // execute de query
        using (ProgramDefault Default = new ProgramDefault(BaseDetail))
        {
            // The ProgramDefault is filled from the posted fields, then UserId is overwritten with
            // the parsed GroupId, because the form posts the group under the name GroupId.
            Default.UserId = GroupId;

            // Business scope: 0 while Application.IsCheckBusiness is off, otherwise the current
            // business, matching the filter TotalDefault reads with.
            int BusinessId = 0;
            if (Application.IsCheckBusiness == true)
            {
                BusinessId = User.Business(RunOption).BusinessId;
            }
 
            // Success is judged only by ResultType.Success.
            SqlResult Result = ProgramDefaultControl.Save(User, RunOption, SelectProgram.ProgramId, BusinessId, Default);
            if (Result.ResultType == ResultType.Success)
            {
                // Only after a successful save are the program's defaults re-initialised; the
                // notice also asks the user to restart.
                User.Program(RunOption, SelectProgram.ProgramId).InitialDefault(User, RunOption);
                return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Result), User.Message(Messages.SuccessSave) + "\n" + User.Message(Messages.PleaseRestart), "");
            }
            else
            {
                // Any result other than Success ends with this generic ErrorInSave notice, and the
                // program's defaults are not re-initialised.
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
            }
        }
    }

}
