using System.IO.Compression;

internal static class ManageBackup
{
    private static string BaseUrl = "/admin/backup/";
    /// <summary>
    /// Registers ManageBackup under its URL; its Draw routes the sub-pages.
    /// </summary>
    public static void Initial()
    {
        ActionItem itm = Application.Add("platform.ManageBackup", "ManageBackup", Draw, new ActionType[] { ActionType.View, ActionType.Edit, ActionType.Delete }, SecurityType.Login, ThemesType.Admin, BaseUrl, "/object/backup.png");
        itm.ActTitle = new AdvObjectPart("language.ManageBackup");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.System;
        InitialBackupSetting();
    }

    //Entry Point 
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string C = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (C)
        {
            case "insert": return Insert(User, RunOption, BaseDetail);
            case "create": return Create(User, RunOption, BaseDetail);
            case "delete": return Delete(User, RunOption, BaseDetail);
            case "list": return ListBackUp(User, RunOption, BaseDetail);
            case "schedule": return ScheduleBackUp(User, RunOption, BaseDetail);
            case "log": return LogBackUp(User, RunOption, BaseDetail);
            case "": break;
            default: return new(User.Message(Messages.ErrorParameters));
        }
        //Form Object
        using (AdvObjectItem Form = new("Page", ComponentType.Division))
        {
            Form.Items = [];
            AdvObjectItem F = Form.Items.Add("Split", LayoutElementType.PageSplit);
            F.Items = [];
            AdvObjectItem Button, Buttons;
            Button = F.Items.Add("Title", ComponentType.Lable);
            Button.Title = new AdvObjectPart(User.Title(Titles.BackupFiles));
            Button.Value = new ActionResult("Backup Database and Files");
            Buttons = F.Items.Add("Buttons", ComponentType.ItemBox);
            Buttons.Items = [];
            Button = Buttons.Items.Add("update", SystemElementType.Menu);
            Button.Title = new AdvObjectPart(User.Title(Titles.Backups));
            Button.Action = User.CreateUrl(RunOption, "/admin/backup/list/");
            Button = Buttons.Items.Add("Insert", SystemElementType.Menu);
            Button.Title = new AdvObjectPart(User.Title(Titles.Insert));
            Button.Action = User.CreateUrl(RunOption, "/admin/backup/insert/");
            //
            F = Form.Items.Add("Schedule", LayoutElementType.PageSplit);
            F.Items = [];
            Button = F.Items.Add("Schedule", ComponentType.Lable);
            Button.Title = new AdvObjectPart(User.Title(Titles.BackupSchedules));
            Button.Value = new ActionResult("Backup Schedule List");
            Buttons = F.Items.Add("Buttons", ComponentType.ItemBox);
            Buttons.Items = [];
            Button = Buttons.Items.Add("list", SystemElementType.Menu);
            Button.Title = new AdvObjectPart(User.Title(Titles.List));
            Button.Action = User.CreateUrl(RunOption, "/admin/backup/schedule/list/");
            Button = Buttons.Items.Add("insert", SystemElementType.Menu);
            Button.Title = new AdvObjectPart(User.Title(Titles.Insert));
            Button.Action = User.CreateUrl(RunOption, "/admin/backup/schedule/insert/");
            Button = Buttons.Items.Add("check", SystemElementType.Menu);
            Button.Title = new AdvObjectPart(User.Title(Titles.Check));
            Button.Action = User.CreateUrl(RunOption, "/admin/backup/schedule/check/");
            //
            F = Form.Items.Add("Log", LayoutElementType.PageSplit);
            F.Items = [];
            Button = F.Items.Add("Title", ComponentType.Lable);
            Button.Title = new AdvObjectPart(User.Title(Titles.Logs));
            Buttons = F.Items.Add("Buttons", ComponentType.ItemBox);
            Buttons.Items = [];
            Button = Buttons.Items.Add("log", SystemElementType.Menu);
            Button.Title = new AdvObjectPart(User.Title(Titles.List));
            Button.Action = User.CreateUrl(RunOption, "/admin/backup/log/");
            //
            using AdvObjectItem Page_Links = new("PageLinks", ComponentType.PageLinks);
            Page_Links.Items = [];
            AdvObjectItem Link = Page_Links.Items.Add("Back", ComponentType.LinkButton, HtmlButtonType.Menu);
            Link.Action = User.CreateUrl(RunOption, "/admin/application/");
            Link.Title = new AdvObjectPart(User.Title(Titles.Back));
            Link.Image = User.CreateIcon(RunOption, "/object/back.png");
            //
            ActionResult Result = UltraPage.ShowPage(User, RunOption, "/admin/backup/",
                User.Title(Titles.Backup), ElementCompiler.Compile(User, RunOption, Form,
                RunOption.DrawOption, null, BaseDetail.GetList()), "",
                "Backup", "", Page_Links, BaseDetail);
            return Result;
        }
    }

    //Form Object
    public static ActionResult Insert(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Insert))
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.Backup, Titles.BackupManagement, Messages.AccessRestricted, BaseUrl, BaseUrl + "insert/", BaseDetail);
        using (AdvObjectItem Form = new("Form", ComponentType.Form))
        {
            Form.Items = [];
            Form.Class.Append(PlatformClass.Lite);
            //
            AdvObjectItem IsFile = Form.Items.Add("IsFiles", ComponentType.CheckBox);
            IsFile.Title = new AdvObjectPart(User.Title(Titles.Files));
            AdvObjectItem IsDatabase = Form.Items.Add("IsDataBase", ComponentType.CheckBox);
            IsDatabase.Title = new AdvObjectPart(User.Title(Titles.Database));
            //
            AdvObjectItem Name = Form.Items.Add("Name", ComponentType.Text);
            Name.Title = new AdvObjectPart(User.Title(Titles.Name));
            AdvObjectItem Comment = Form.Items.Add("Comment", ComponentType.Text);
            Comment.Title = new AdvObjectPart(User.Title(Titles.Comment));
            //
            AdvObjectItem Button = Form.Items.Add("Backup", ComponentType.LinkButton, HtmlButtonType.Submit);
            Button.Title = new AdvObjectPart(User.Title(Titles.NewBackup));
            Button.Action = new ActionResult("/create/");
            Button.Class.Append(PlatformClass.Main);
            Button.AddAttribute(ItemAttribute.AddMode, Ultra_Type.Result);
            Button.AddAttribute(ItemAttribute.Dest, "divBackupMessage");
            //
            AdvObjectItem divBackupMessage = Form.Items.Add("divBackupMessage", ComponentType.Division);
            divBackupMessage.AddAttribute(ItemAttribute.Type, HtmlDivisionType.MiddleEnd.ToString());
            //
            using AdvObjectItem Page_Links = new("PageLinks", ComponentType.PageLinks);
            Page_Links.Items = [];
            AdvObjectItem Link = Page_Links.Items.Add("Back", ComponentType.LinkButton, HtmlButtonType.Menu);
            Link.Action = User.CreateUrl(RunOption, "/admin/backup/");
            Link.Title = new AdvObjectPart(User.Title(Titles.Back));
            Link.Image = User.CreateIcon(RunOption, "/object/back.png");
            return UltraPage.ShowPage(User, RunOption, "/admin/backup/", User.Title(Titles.Backup),
                ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList()),
                "", "backup", "", Page_Links, BaseDetail);
        }
    }

    public static ActionResult Create(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new(UltraPlatformBackup.CreateDataBase(User, RunOption, User.Business(RunOption)));
    }

    public static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Delete))
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.Backup, Titles.BackupManagement, Messages.DeleteRestricted, BaseUrl, BaseUrl + "delete/", BaseDetail);
        return new(ResultType.Success);
    }

    public static ActionResult ListBackUp(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using AdvFiles Files = Application.Files.Files(User, RunOption, "/files/backup/", "*.*", System.IO.SearchOption.AllDirectories);
        using AdvObjectItem Grid = new("Grid", ComponentType.DataGrid);
        Grid.Items = [];
        Grid.Items.Add("FileName", ComponentType.Column).Title = new AdvObjectPart(User.Title(Titles.Name));
        Grid.Items.Add("FileLength", ComponentType.Column).Title = new AdvObjectPart(User.Title(Titles.Size));
        Grid.Items.Add("FileLastWriteTime", ComponentType.Column).Title = new AdvObjectPart(User.Title(Titles.Date));
        Grid.Data = BusinessFileHandler.ToData(User, RunOption, Files);
        using AdvObjectItem Page_Links = new("PageLinks", ComponentType.PageLinks);
        Page_Links.Items = [];
        AdvObjectItem Link = Page_Links.Items.Add("Back", ComponentType.LinkButton, HtmlButtonType.Menu);
        Link.Action = User.CreateUrl(RunOption, "/admin/backup/");
        Link.Title = new AdvObjectPart(User.Title(Titles.Back));
        Link.Image = User.CreateIcon(RunOption, "/object/back.png");
        return UltraPage.ShowPage(User, RunOption, BaseUrl +"list/", User.Title(Titles.Backup),
            ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()), "", "backup", "", Page_Links, BaseDetail);
    }
    
    public static ActionResult ScheduleBackUp(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string C = Code.GetActionType(User, RunOption, BaseDetail.GetList(), Application.DefaultAdminUrl + "backup/schedule/");
        switch (C)
        {
            case "list": return ScheduleList(User, RunOption, BaseDetail);
            case "insert": return ScheduleInsert(User, RunOption, BaseDetail);
            case "check": return ScheduleCheck(User, RunOption, BaseDetail);
            case "": break;
            default: return new(User.Message(Messages.ErrorParameters));
        }
        using AdvObjectItem Page_Links = new("PageLinks", ComponentType.PageLinks);
        Page_Links.Items = [];
        AdvObjectItem Link = Page_Links.Items.Add("Back", ComponentType.LinkButton, HtmlButtonType.Menu);
        Link.Action = User.CreateUrl(RunOption, "/admin/backup/");
        Link.Title = new AdvObjectPart(User.Title(Titles.Back));
        Link.Image = User.CreateIcon(RunOption, "/object/back.png");
        return UltraPage.ShowPage(User, RunOption, "/admin/backup/", User.Title(Titles.Backup),
            ScheduleList(User, RunOption, BaseDetail), "", "backup", "", Page_Links, BaseDetail);
    }

    public static ActionResult ScheduleList(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new(ResultType.Success);
    }

    public static ActionResult ScheduleInsert(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new(ResultType.Success);
    }

    public static ActionResult ScheduleCheck(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new(ResultType.Success);
    }

    public static ActionResult LogBackUp(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new(ResultType.Success);
    }
    
    public static void InitialBackupSetting()
    {
        //Nothing
    }
}
