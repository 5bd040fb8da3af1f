/*
 * Registers and serves the backup administration area. Initial adds the ManageBackUp action to the
 * application under BaseUrl, sets its title and category, then calls InitialBackupSetting.
 * ManageBackUp dispatches on the action string. An empty action renders a landing page with three
 * note layouts for backups, schedules and logs; insert shows a backup form; create hands off to
 * UltraBackup.CreateDataBase; list shows the contents of the backup folder; schedule dispatches
 * again on its own URL; delete and log are handled below. Each rendered page goes through
 * UltraPage.ShowPage with a toolbar holding a Back button.
 */
using System;
using System.Collections.Generic;
using System.Linq;

static class ShowBackup
{
    /// <summary>
    /// Route prefix for this area. It is used for action parsing, for the registration in Initial
    /// and for the access-denied links.
    /// </summary>
    private static string BaseUrl = "/admin/backup/";
    /// <summary>
    /// Registers ManageBackUp with Application.Add, passing the handler, its action types, base
    /// security, the admin theme, BaseUrl and an icon name. The returned action object then
    /// receives its title key and control category before InitialBackupSetting runs.
    /// </summary>
    public static void Initial()
    {

        var act = Application.Add("platform.ManageBackUp", "ManageBackUp", ManageBackUp, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform },
                                    SecurityType.Base, ThemesType.AdminThemes, BaseUrl, "backup.png");

        act.ActTitle = new AdvObjectPart("language.ManageBackUp");
        act.ActionCategory = ActionCategory.Control;

        InitialBackupSetting();

    }

    /// <summary>
    /// Entry handler registered in Initial. The empty action draws the landing page, each of the
    /// six named actions returns another method's result, and any other value gets the not-found
    /// message.
    /// </summary>
    public static ActionResult ManageBackUp(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string Action = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);

        switch (Action)
        {
            case "insert": return Insert(User, RunOption, BaseDetail);
            // The Backup button on the insert form posts to the create action. That action is
            // served by UltraBackup, not by this class.
            case "create": return UltraBackup.CreateDataBase(User, RunOption, BaseDetail);
            case "delete": return Delete(User, RunOption, BaseDetail);
            case "list": return ListBackUp(User, RunOption, BaseDetail);
            case "schedule": return ScheduleBackUp(User, RunOption, BaseDetail);
            case "log": return LogBackUp(User, RunOption, BaseDetail);
            default: return new ActionResult(User.Message(Messages.ErrorNotFindAction));
            // The landing page uses no data. Its three note layouts hold only titles and link
            // icons.
            case "":
                using(AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
                {

                    Page.Items = new AdvObjectItems();

                    // The first layout links to the backup list and the insert form. The second
                    // links to the schedule list, insert and check pages under /admin/schedule/.
                    // The third links to the backup log.
                    AdvObjectItem Layout1 = Page.Items.Add("Split", LayoutElementType.NoteLayout);
                    Layout1.Items = new AdvObjectItems();
                    AdvObjectItem Title1 = Layout1.Items.Add("Title", ComponentType.Label);
                    Title1.Title = new AdvObjectPart(User.Title(Titles.BackUp));
                    Title1.Value = new ActionResult("Backup Database and Files");

                    AdvObjectItem Layout1Buttons = Layout1.Items.Add("Buttons", ComponentType.Buttons);
                    Layout1Buttons.Items = new AdvObjectItems();

                    AdvObjectItem Edit = Layout1Buttons.Items.Add("update", SystemElementType.LinkIcon);
                    Edit.Title = new AdvObjectPart(User.Title(Titles.ManageUpdate));
                    Edit.Action = User.CreateUrl(RunOption, "/admin/backup/list/");

                    Edit = Layout1Buttons.Items.Add("Insert", SystemElementType.LinkIcon);
                    Edit.Title = new AdvObjectPart(User.Title(Titles.Insert));
                    Edit.Action = User.CreateUrl(RunOption, "/admin/backup/insert/");


                    var Layout2 = Page.Items.Add("Schedule", LayoutElementType.NoteLayout);
                    Layout2.Items = new AdvObjectItems();
                    Title1 = Layout2.Items.Add("Schedule", ComponentType.Label);
                    Title1.Title = new AdvObjectPart(User.Title(Titles.Schedule));
                    Title1.Value = new ActionResult("Backup Schedule List");

                    Layout1Buttons = Layout2.Items.Add("Buttons", ComponentType.Buttons);
                    Layout1Buttons.Items = new AdvObjectItems();

                    Edit = Layout1Buttons.Items.Add("list", SystemElementType.LinkIcon);
                    Edit.Title = new AdvObjectPart(User.Title(Titles.List));
                    Edit.Action = User.CreateUrl(RunOption, "/admin/schedule/list/");

                    Edit = Layout1Buttons.Items.Add("insert", SystemElementType.LinkIcon);
                    Edit.Title = new AdvObjectPart(User.Title(Titles.Insert));
                    Edit.Action = User.CreateUrl(RunOption, "/admin/schedule/insert/");

                    Edit = Layout1Buttons.Items.Add("check", SystemElementType.LinkIcon);
                    Edit.Title = new AdvObjectPart(User.Title(Titles.Check));
                    Edit.Action = User.CreateUrl(RunOption, "/admin/schedule/check/");

                    var Layout3 = Page.Items.Add("Log", LayoutElementType.NoteLayout);
                    Layout3.Items = new AdvObjectItems();
                    Title1 = Layout3.Items.Add("Title", ComponentType.Label);
                    Title1.Title = new AdvObjectPart(User.Title(Titles.Log));

                    Layout1Buttons = Layout3.Items.Add("Buttons", ComponentType.Buttons);
                    Layout1Buttons.Items = new AdvObjectItems();

                    Edit = Layout1Buttons.Items.Add("log", SystemElementType.LinkIcon);
                    Edit.Title = new AdvObjectPart(User.Title(Titles.List));
                    Edit.Action = User.CreateUrl(RunOption, "/admin/backup/log/");



                    AdvObjectItem Layout1Toolbar;
                    using(Layout1Toolbar = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {

                        Layout1Toolbar.Items = new AdvObjectItems();

                        Edit = Layout1Toolbar.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        Edit.Action = User.CreateUrl(RunOption, "/admin/application/");
                        Edit.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Edit.Image = new AdvObjectImage("Back.png");
                        // The cast gives the null argument a type, which selects the Compile
                        // overload that has a data row parameter. ShowPage runs inside the using
                        // blocks, so Page and the toolbar are still live.
                        return UltraPage.ShowPage(User, RunOption, "/admin/backup/", User.Title(Titles.ManageAdvance),
                               ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption,
                            (AdvDataRow)null, BaseDetail), "", "Backup", "", Layout1Toolbar, BaseDetail);
                    } // end of toolbar using

            } // end of page using
        } // end of blank case
    } // end of action

    /// <summary>
    /// Shows the backup form only when RunOption.Access.CanInsert is exactly true. Any other value
    /// returns the access page instead.
    /// </summary>
    public static ActionResult Insert(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // The access page receives both BaseUrl and an insert URL built from it.
        if (RunOption.Access.CanInsert != true)
            return UltraPage.ShowAccess(User, RunOption,
                                          PlatformObject.ManageUser, Titles.Access, Messages.ErrorNotInsertAccess, BaseUrl, BaseUrl + "/insert/", BaseDetail);

        // The form collects the IsFiles and IsDataBase check boxes plus the Name and Comment text
        // boxes. Its Backup button posts the relative action /create/, which ManageBackUp routes
        // to UltraBackup.CreateDataBase.
        using(AdvObjectItem Page = new AdvObjectItem("Form", ComponentType.Form))
        {

            Page.Items = new AdvObjectItems();

            AdvObjectItem IsFile = Page.Items.Add("IsFiles", ComponentType.CheckBox);
            IsFile.Title = new AdvObjectPart(User.Title(Titles.Files));

            AdvObjectItem IsData = Page.Items.Add("IsDataBase", ComponentType.CheckBox);
            IsData.Title = new AdvObjectPart(User.Title(Titles.DataBase));

            AdvObjectItem Name = Page.Items.Add("Name", ComponentType.TextBox);
            IsData.Title = new AdvObjectPart(User.Title(Titles.DataBase));

            AdvObjectItem Title = Page.Items.Add("Comment", ComponentType.TextBox);
            Title.Title = new AdvObjectPart(User.Title(Titles.Comment));

            AdvObjectItem Backup = Page.Items.Add("Backup", ComponentType.Button, HtmlButtonType.Form);
            Backup.Title = new AdvObjectPart(User.Title(Titles.Backup));
            Backup.Action = new ActionResult("/create/");
            Backup.Class.Append("sp-btn-save");
            Backup.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            // Ultra_Target names the divBackupMessage division added below, so the two strings
            // must stay equal.
            Backup.AddAttribute(ItemAttribute.Ultra_Target, "divBackupMessage");



            AdvObjectItem Division = Page.Items.Add("divBackupMessage", ComponentType.Division);
            Division.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());


            AdvObjectItem BackupMenu;
            using(BackupMenu = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                BackupMenu.Items = new AdvObjectItems();

                Backup = BackupMenu.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                Backup.Action = User.CreateUrl(RunOption, "/admin/backup/");
                Backup.Title = new AdvObjectPart(User.Title(Titles.Back));
                Backup.Image = new AdvObjectImage("Back.png");


                return UltraPage.ShowPage(User, RunOption, "/admin/backup/", User.Title(Titles.ManageAdvance),
                               ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail),
                                            "", "backup", "", BackupMenu, BaseDetail);
            } // end of menu using
        } // end of page using
    } // end of insert

    /// <summary>
    /// Returns the access page unless CanDelete is exactly true; otherwise it returns a success
    /// result.
    /// </summary>
    public static ActionResult Delete(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (RunOption.Access.CanDelete != true)
            return UltraPage.ShowAccess(User, RunOption,
                                                 PlatformObject.ManageUser, Titles.Access, Messages.ErrorNotDeleteAccess, BaseUrl, BaseUrl + "/delete/", BaseDetail);

        return new ActionResult(ResultType.Success);
    }

    /// <summary>
    /// Lists the top level of /files/backup/ with the *.* pattern and without subfolders, then
    /// wraps the result in data that is disposed when the method returns. The grid starts with an
    /// empty item collection and is compiled into the page shown under /admin/backup/list/.
    /// </summary>
    public static ActionResult ListBackUp(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {

        var Backup_Path = "/files/backup/";

        var BackUp = Application.Files.Files(User, RunOption, Backup_Path, "*.*", System.IO.SearchOption.TopDirectoryOnly);

        using(var Data = BackUp.ToData(User, RunOption))
        {

            using(AdvObjectItem GridObject = new AdvObjectItem("Grid", ComponentType.Grid))
            {

                GridObject.Items = new AdvObjectItems();


                using(AdvObjectItem ToolbarObject = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    ToolbarObject.Items = new AdvObjectItems();

                    AdvObjectItem Backup = ToolbarObject.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    Backup.Action = User.CreateUrl(RunOption, "/admin/backup/");
                    Backup.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Backup.Image = new AdvObjectImage("Back.png");

                    // Result is captured before the three using blocks end. The file data, grid
                    // and toolbar are therefore disposed only after the page is built.
                    var Result = UltraPage.ShowPage(User, RunOption, "/admin/backup/list/", User.Title(Titles.ManageAdvance),
                               ElementCompiler.Compile(User, RunOption, GridObject, RunOption.DrawOption, BaseDetail), "", "backup", "", ToolbarObject, BaseDetail);
                    return Result;
                }
            }
        }
    }

    /// <summary>
    /// Dispatches schedule actions with a second call to Code.GetActionType against a
    /// schedule-specific URL. This lets ManageBackUp's schedule case fan out again into list,
    /// insert and check.
    /// </summary>
    public static ActionResult ScheduleBackUp(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // This local variable hides the class field of the same name. The action parsing below
        // therefore uses Application.DefaultAdminUrl followed by backup/schedule/.
        string BaseUrl = Application.DefaultAdminUrl + "backup/schedule/";

        string Action = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);

        switch (Action)
        {
            case "list": return ScheduleList(User, RunOption, BaseDetail);
            case "insert": return ScheduleInsert(User, RunOption, BaseDetail);
            case "check": return ScheduleCheck(User, RunOption, BaseDetail);
            default: return new ActionResult(User.Message(Messages.ErrorNotFindAction));
            case "":
                using(AdvObjectItem ToolbarObject = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    ToolbarObject.Items = new AdvObjectItems();

                    AdvObjectItem Backup = ToolbarObject.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    Backup.Action = User.CreateUrl(RunOption, "/admin/backup/");
                    Backup.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Backup.Image = new AdvObjectImage("Back.png");

                    // With no sub-action, the page body is ScheduleList's result, passed directly
                    // rather than as a compiled element tree.
                    var Result = UltraPage.ShowPage(User, RunOption, "/admin/backup/", User.Title(Titles.ManageAdvance),
                               ScheduleList(User, RunOption, BaseDetail), "", "backup", "", ToolbarObject, BaseDetail);
                    return Result;
                }
        } // end of action switch

    } // end of schedule

    /// <summary>
    /// Returns a success result, which ScheduleBackUp's empty action uses as its page body.
    /// </summary>
    public static ActionResult ScheduleList(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        return new ActionResult(ResultType.Success);
    } // end of schedule

    /// <summary>
    /// Returns a success result for the schedule insert action without reading its arguments.
    /// </summary>
    public static ActionResult ScheduleInsert(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        return new ActionResult(ResultType.Success);
    } // end of insert

    /// <summary>
    /// Returns a success result for the schedule check action without reading its arguments.
    /// </summary>
    public static ActionResult ScheduleCheck(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        return new ActionResult(ResultType.Success);
    } // end of check

    /// <summary>
    /// Returns a success result for the log action without reading its arguments.
    /// </summary>
    public static ActionResult LogBackUp(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        return new ActionResult(ResultType.Success);
    }
    public static void InitialBackupSetting()
    {
    }
}
