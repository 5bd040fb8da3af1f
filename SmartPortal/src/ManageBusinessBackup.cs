/*
 * Serves the admin pages for a business's backups: a list of existing backups and a page with
 * buttons that request a platform, file or database backup. Draw picks the page from the action
 * segment under BaseUrl and falls back to the list for an empty or unknown action. The list and
 * the insert page are built as AdvObjectItem trees and compiled by ElementCompiler. The file and
 * database actions look the business up in Application.Businesses and wrap what
 * UltraPlatformBackup returns.
 */
using Smart;
using System;
using System.IO;

public static class ManageBusinessBackup
{
    /// <summary>
    /// This address is fixed rather than built from Application.DefaultAdminUrl; the insert page's
    /// buttons send their relative actions back to it.
    /// </summary>
    static string BaseUrl = "/admin/business/backup/";

    internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, int businessId)
    {
        var ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

        switch (ActionType)
        {
            case "show":
                return ShowBackup(User, RunOption, BaseDetail, businessId);
            case "insert":
                return InsertBackup(User, RunOption, BaseDetail, businessId);
            case "platform":
                return platformBackup(User, RunOption, BaseDetail, businessId);
            case "file":
                return FileBackup(User, RunOption, BaseDetail, businessId);
            case "database":
                return DataBaseBackup(User, RunOption, BaseDetail, businessId);
            // Any other action, including the empty one from a bare BaseUrl request, also shows
            // the list.
            default:
                return ShowBackup(User, RunOption, BaseDetail, businessId);
        }
    }

    /// <summary>
    /// Lists the business's backups in a grid, with back and insert links above it.
    /// </summary>
    internal static ActionResult ShowBackup(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        using (var Grid = new AdvObjectItem("Grid", ComponentType.Grid))
        {
            Grid.Items = new AdvObjectItems();
            Grid.Data = BusinessBackupHandler.Loads(User, RunOption, BusinessId);

            var Index = Grid.Items.Add("Row", ComponentType.KeyValue);
            Index.Title = new AdvObjectPart(User.Title(Titles.Row));
            Index.Value = new ActionResult("[inc(_index)]");
            Index.Class.Append("sp-center");
            Index.ItemWidth = 35;

            var Type = Grid.Items.Add("TypeName", ComponentType.KeyValue);
            Type.Title = new AdvObjectPart(User.Title(Titles.BusinessName));

            var Name = Grid.Items.Add("BackupName", ComponentType.KeyValue);
            Name.Title = new AdvObjectPart(User.Title(Titles.Name));

            var Address = Grid.Items.Add("BackupAddress", ComponentType.KeyValue);
            Address.Title = new AdvObjectPart(User.Title(Titles.Address));
            Address.Class.Append("sp-left");

            var Created = Grid.Items.Add("BackupDate", ComponentType.DateTime);
            Created.Title = new AdvObjectPart(User.Title(Titles.Date));

            // The status column is a combo box whose choices are built from the BackupStatus enum
            // type.
            var Status = Grid.Items.Add("BackupStatus", ComponentType.ComboBox);
            Status.Title = new AdvObjectPart(User.Title(Titles.State));
            Status.Data = Code.ToData(User, RunOption, typeof(BackupStatus));

            var Size = Grid.Items.Add("BackupSize", ComponentType.KeyValue);
            Size.Title = new AdvObjectPart(User.Title(Titles.Size));
            // The size column runs the raw BackupSize through the DigitalStorage converter in
            // 'auto' mode instead of showing the plain number.
            Size.Value = new ActionResult("[Converter(DigitalStorage,'auto',BackupSize)]");
            Size.Class.Append("sp-left");

            using (var Root = new AdvObjectItem("PageLinks", ComponentType.ActionLinks))
            {
                Root.Items = new AdvObjectItems();

                var Back = Root.Items.Add("Back", ComponentType.ActionLink);

                // Same back-link rule as the authorization list: _Source "detail" goes to this
                // business's Detail page, an id of 0 goes to the parent page, and any other id
                // goes to the business list.
                if (string.Equals(BaseDetail.Get("_Source"), "detail", System.StringComparison.OrdinalIgnoreCase))
                {
                    Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), $"/Detail/?BusinessId={BusinessId}");
                }
                else if (BusinessId == 0)
                    Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                else
                    Back.Action = User.CreateUrl(RunOption, "/admin/business/list/");

                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = User.CreateIcon(RunOption, "/object/back.png");

                var Insert = Root.Items.Add("insert", ComponentType.ActionLink);
                // The insert link carries BusinessId, which the insert page puts in its hidden
                // field.
                Insert.Action = User.CreateUrl(RunOption, BaseUrl, $"/insert/?BusinessId={BusinessId}");
                Insert.Title = new AdvObjectPart(User.Title(Titles.Insert));
                Insert.Image = User.CreateIcon(RunOption, "/object/Insert.png");
                Insert.SetAccess(User, RunOption, AccessRole.Add);

                var Title = User.Title(Titles.Backups) + ":" + Code.GetBusinessTitle(BusinessId);

                return UltraPage.ShowPage(User, RunOption, BaseUrl, Title, ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()), "Begin", "", "", Root, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Builds a page with three buttons, one per backup kind. Each sends a GET to BaseUrl with its
    /// own relative action and the hidden BusinessId, and Draw routes that request to the matching
    /// method.
    /// </summary>
    internal static ActionResult InsertBackup(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        using (var Page = new AdvObjectItem("Page", ComponentType.Page))
        {
            Page.Items = new AdvObjectItems();
            Page.Class.Append("sp-p-flat");

            var Form = Page.Items.Add("Form", ComponentType.Form);
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl);
            Form.Class.Append(PlatformClass.FormContainer);

            // Carries the business id into the request each button sends.
            var BusinessIdItem = Form.Items.Add("BusinessId", ComponentType.Hidden);
            BusinessIdItem.Value = new ActionResult(BusinessId.ToString());

            var Platform = Form.Items.Add("Platform", ComponentType.ActionLink, HtmlButtonType.Action);
            Platform.Title = new AdvObjectPart(User.Title(Titles.BackPlatform));
            Platform.Action = new ActionResult("/Platform/");
            Platform.Class.Append(PlatformClass.ButtonBlock);
            Platform.AddAttribute(ItemAttribute.ElementType, Ultra_Type.Get);
            Platform.AddAttribute(ItemAttribute.WaitingControlName, "Message");

            var File = Form.Items.Add("File", ComponentType.ActionLink, HtmlButtonType.Action);
            File.Title = new AdvObjectPart(User.Title(Titles.BackFile));
            File.Action = new ActionResult("/File/");
            File.Class.Append(PlatformClass.ButtonBlock);
            File.AddAttribute(ItemAttribute.ElementType, Ultra_Type.Get);
            File.AddAttribute(ItemAttribute.WaitingControlName, "Message");

            var Database = Form.Items.Add("Database", ComponentType.ActionLink, HtmlButtonType.Action);
            Database.Title = new AdvObjectPart(User.Title(Titles.BackDataBase));
            Database.Action = new ActionResult("/Database/");
            Database.Class.Append(PlatformClass.ButtonBlock);
            Database.AddAttribute(ItemAttribute.ElementType, Ultra_Type.Get);
            Database.AddAttribute(ItemAttribute.WaitingControlName, "Message");

            // All three buttons share this one waiting element.
            var Message = Form.Items.Add("Message", ComponentType.Waiting);

            using (var Root = new AdvObjectItem("PageLinks", ComponentType.ActionLinks))
            {
                Root.Items = new AdvObjectItems();

                var Back = Root.Items.Add("Back", ComponentType.ActionLink);
                // Back goes to BaseUrl, which Draw answers with the backup list.
                Back.Action = User.CreateUrl(RunOption, BaseUrl);
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = User.CreateIcon(RunOption, "/object/back.png");

                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Backup), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "Backup", "", "", Root, BaseDetail);
            }
        }
    }

    internal static ActionResult platformBackup(AdvUser User, RunOption RunOption, Parameters BaseDetail, int businessId)
    {
        return new ActionResult(ResultType.Successful);
    }

    /// <summary>
    /// Looks the business up by id in Application.Businesses; when none is found, the result holds
    /// the BusinessNotFound message instead of a backup result.
    /// </summary>
    internal static ActionResult FileBackup(AdvUser User, RunOption RunOption, Parameters BaseDetail, int businessId)
    {
        var Business = Application.Businesses[businessId];

        if (Business != null)
            return new ActionResult(UltraPlatformBackup.CreateFile(User, RunOption, Business));
        else
            return new ActionResult(User.Message(Messages.BusinessNotFound));
    }

    /// <summary>
    /// Same lookup as FileBackup, but asks UltraPlatformBackup for a database backup.
    /// </summary>
    internal static ActionResult DataBaseBackup(AdvUser User, RunOption RunOption, Parameters BaseDetail, int businessId)
    {
        var Business = Application.Businesses[businessId];

        if (Business != null)
            return new ActionResult(UltraPlatformBackup.CreateDataBase(User, RunOption, Business));
        else
            return new ActionResult(User.Message(Messages.BusinessNotFound));
    }

}
