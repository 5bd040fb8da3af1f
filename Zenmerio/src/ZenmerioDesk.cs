/*
 * Shows the server's disks as admin pages. Draw picks a handler from the request's action, or
 * draws a menu with Status and List buttons. Status reads every ready drive through DriveInfo and
 * shows its total, used and free space beside a pie chart. List and Delete work only on the top
 * level of the fixed D:\ root: List groups its files by the day they were last written, and Delete
 * removes every file last written on a given day. Each handler compiles page items with the
 * request's parameters and turns any exception into a plain text message.
 */
using System;
using System.IO;
using System.Linq;

using Consts = SmartFramework.Engine.FuncHelps.Titles;

public static class ZenmerioDesk
{
    private static string BaseUrl = "/admin/zenmerio/desk/";

    /// <summary>
    /// Routes status, list and delete to their handlers. Any other action draws the menu, whose
    /// Back link goes to /admin/.
    /// </summary>
    internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "status":
                return Status(User, RunOption, BaseDetail);
            case "list":
                return List(User, RunOption, BaseDetail);
            case "delete":
                return Delete(User, RunOption, BaseDetail);
            default:
            {
                using var Panel = new AdvObjectItem("Panel", ComponentType.Page)
                {
                    Items = new AdvObjectItems()
                };

                var Split = Panel.Items.Add("Split", LayoutElementType.Columns);
                Split.Items = new AdvObjectItems();

                var Title = Split.Items.Add("Title");
                Title.Title = new AdvObjectPart(User.Title(Titles.History));
                Title.Value = new ActionResult("Security Application Control");

                var Buttons = Split.Items.Add("Buttons", ComponentType.PanelButtons);
                if (User.Language.IsRightToLeft) { Buttons.Class.Append("sp-rtl"); };
                Buttons.Items = new AdvObjectItems();

                var Status = Buttons.Items.Add("Status", SystemElementType.Button);
                Status.Title = new AdvObjectPart(User.Title(Consts.Status));
                Status.Action = User.CreateUrl(RunOption, BaseUrl, "/Status/");

                var List = Buttons.Items.Add("list", SystemElementType.Button);
                List.Title = new AdvObjectPart(User.Title(Consts.List));
                List.Action = User.CreateUrl(RunOption, BaseUrl, "/list/");
                
                using var PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks)
                {
                    Items = new AdvObjectItems()
                };

                var Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.BackForm);

                Back.Action = User.CreateUrl(RunOption,  "/admin/");
                Back.Title = new AdvObjectPart(User.Title(Consts.Back));
                Back.Image = new AdvObjectImage("Back.png");

                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Consts.FileTitle), ElementCompiler.Compile(User, RunOption, Panel, RunOption.DrawOption, BaseDetail.GetList()),
                                            "ManageSecurity", "/admin/security/option/", "", PageLinks, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Draws one half-width cell per drive, each with a frame holding a text cell and a pie chart
    /// of used against free space.
    /// </summary>
    private static ActionResult Status(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        try
        {
            using var DiskStatusPanel = new AdvObjectItem("DiskStatusPanel", ComponentType.Page)
            {
                Items = new AdvObjectItems()
            };

            int index = 0;
            // Iterate through all ready drives
            foreach (var drive in DriveInfo.GetDrives().Where(d => d.IsReady))
            {
                var driveCell = DiskStatusPanel.Items.Add("", ComponentType.Page, HtmlDivisionType.Div);
                driveCell.Items = new AdvObjectItems();
                driveCell.Class.Append("sp-c-6");

                // Drive names such as C:\ keep each frame's item name distinct.
                var status = driveCell.Items.Add($"Drive_" + drive.Name, ComponentType.Frame);
                status.Title = new AdvObjectPart("Drive " + drive.Name);
                status.Items = new AdvObjectItems();

                var info = status.Items.Add("", ComponentType.Page, HtmlDivisionType.Div);
                info.Items = new AdvObjectItems();
                info.Class.Append("sp-c-5");

                var detail = info.Items.Add("DriveText", ComponentType.PanelFrameCell);
                detail.Items = new AdvObjectItems();

                long totalBytes = drive.TotalSize;
                long freeBytes = drive.TotalFreeSpace;
                // TotalFreeSpace counts all free space on the volume, so used is everything else,
                // whatever any per-user quota allows.
                long usedBytes = totalBytes - freeBytes;

                // Bytes are divided by 1024 three times, so a drive of 536870912000 bytes shows as
                // "500.00 GB".
                double usedGB = usedBytes / (1024.0 * 1024.0 * 1024.0);
                double freeGB = freeBytes / (1024.0 * 1024.0 * 1024.0);
                double totalGB = totalBytes / (1024.0 * 1024.0 * 1024.0);

                var total = detail.Items.Add("Total");
                total.Title = new AdvObjectPart("Total Space");
                total.Value = new ActionResult($"{totalGB:F2} GB");

                var used = detail.Items.Add("Used");
                used.Title = new AdvObjectPart("Used Space");
                used.Value = new ActionResult($"{usedGB:F2} GB");
                
                var free = detail.Items.Add("Free");
                free.Title = new AdvObjectPart("Free Space");
                free.Value = new ActionResult($"{freeGB:F2} GB");

                var chart = status.Items.Add("DriveChart", ComponentType.Page, HtmlDivisionType.Div);
                chart.Items = new AdvObjectItems();
                chart.Class.Append("sp-c-7");

                // The running index gives Chart0, Chart1 and so on, so each chart item has its own
                // name even though all charts sit in similar cells.
                var Chart = chart.Items.Add("Chart" + index++, ComponentType.Chart, HtmlChartType.Pie);
                Chart.Items = new AdvObjectItems();

                Chart.AddAttribute(ItemAttribute.Unique, "Color");

                Chart.Data = new AdvData();

                // The pie is fed two rows built by hand, each with Title, Value and Color columns:
                // used space in red and free space in yellow, in GB.
                AdvDataRow USERow = new AdvDataRow();
                USERow.Add("Title", "Used Space");
                USERow.Add("Value", usedGB);
                USERow.Add("Color", "Red");

                Chart.Data.Table.Add(USERow);

                AdvDataRow FSRow = new AdvDataRow();
                FSRow.Add("Title", "Free Space");
                FSRow.Add("Value", freeGB);
                FSRow.Add("Color", "yellow");
                Chart.Data.Table.Add(FSRow);

                Chart.Data.SqlResult = new SqlResult(ResultType.OK, "");
            }

            using var PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageNavigation)
            {
                Items = new AdvObjectItems()
            };

            var Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.BackForm);

            Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
            Back.Title = new AdvObjectPart(User.Title(Consts.Back));
            Back.Image = new AdvObjectImage("Back.png");

            return UltraPage.ShowPage(User, RunOption, BaseUrl, "System Disk Status",
                                        ElementCompiler.Compile(User, RunOption, DiskStatusPanel, RunOption.DrawOption, BaseDetail.GetList()),
                                        "Zenmerio", "", "", PageLinks, BaseDetail);

        }
        catch (Exception ex)
        {
            return new ActionResult("Error retrieving disk status: " + ex.Message);
        }
    }
    /// <summary>
    /// Lists the files directly in D:\, without subfolders, grouped by the day they were last
    /// written.
    /// </summary>
    private static ActionResult List(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        try
        {
            string drivePath = "D:\\";
            if (!Directory.Exists(drivePath))
                return new ActionResult($"Disk path '{drivePath}' not found.");

            // Grouping uses the date part of the local last-write time, and groups are ordered
            // newest day first. An empty folder gives a page with only its title.
            var files = Directory.GetFiles(drivePath, "*.*", SearchOption.TopDirectoryOnly)
                .Select(f => new FileInfo(f))
                .GroupBy(fi => fi.LastWriteTime.Date)
                .OrderByDescending(g => g.Key);

            using var DiskFileListPanel = new AdvObjectItem("DiskFileListPanel", ComponentType.Page)
            {
                Items = new AdvObjectItems()
            };

            var Title = DiskFileListPanel.Items.Add("Title");
            Title.Title = new AdvObjectPart(User.Title(Consts.List));
            Title.Value = new ActionResult($"Files on {drivePath} grouped by date");

            foreach (var group in files)
            {
                // Each group's item name and heading carry the day as yyyy-MM-dd, so group names
                // never repeat.
                string groupKey = group.Key.ToString("yyyy-MM-dd");
                var groupPanel = DiskFileListPanel.Items.Add($"Date_{groupKey}", ComponentType.PanelColumn);
                groupPanel.Title = new AdvObjectPart(groupKey);
                groupPanel.Items = new AdvObjectItems();

                foreach (var file in group.OrderByDescending(f => f.LastWriteTime))
                {
                    var fileInfo = groupPanel.Items.Add(file.Name);
                    fileInfo.Title = new AdvObjectPart(file.Name);
                    // Size is shown in MiB with two decimals, so a 524288-byte file shows "0.50
                    // MB".
                    fileInfo.Value = new ActionResult($"Size: {file.Length / (1024.0 * 1024):F2} MB, Modified: {file.LastWriteTime:yyyy-MM-dd HH:mm:ss}");
                }
            }

            using var PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageNavigation)
            {
                Items = new AdvObjectItems()
            };

            var Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.BackForm);

            Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
            Back.Title = new AdvObjectPart(User.Title(Consts.Back));
            Back.Image = new AdvObjectImage("Back.png");

            return UltraPage.ShowPage(User, RunOption, BaseUrl, "Desk",
                                        ElementCompiler.Compile(User, RunOption, DiskFileListPanel, RunOption.DrawOption, BaseDetail.GetList()),
                                        "Zenmerio", "", "", PageLinks, BaseDetail);

        }
        catch (Exception ex)
        {
            // Errors such as a denied folder come back as plain text, not as a page.
            return new ActionResult("Error listing files: " + ex.Message);
        }
    }

    /// <summary>
    /// Deletes every file directly in D:\ whose last-write day matches the DeleteDate parameter,
    /// then reports how many went.
    /// </summary>
    private static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        try
        {
            string drivePath = "D:\\";
            if (!Directory.Exists(drivePath))
                return new ActionResult($"Disk path '{drivePath}' not found.");

            string dateParam = BaseDetail.Get("DeleteDate");
            if (string.IsNullOrEmpty(dateParam))
                return new ActionResult("Delete date not specified.");

            // DateTime.TryParse follows the current culture and accepts any form it can read, not
            // only yyyy-MM-dd. Any time of day given is dropped by the comparison below.
            if (!DateTime.TryParse(dateParam, out DateTime targetDate))
                return new ActionResult("Invalid date format. Use yyyy-MM-dd.");

            // The matching files are collected into a list first, so the folder is not read again
            // while files are being removed from it.
            var filesToDelete = Directory.GetFiles(drivePath, "*.*", SearchOption.TopDirectoryOnly)
                .Select(f => new FileInfo(f))
                .Where(fi => fi.LastWriteTime.Date == targetDate.Date)
                .ToList();

            int deletedCount = 0;
            foreach (var file in filesToDelete)
            {
                // A file that fails to delete, for example one in use, is passed over and not
                // counted, and the loop goes on with the rest.
                try
                {
                    File.Delete(file.FullName);
                    deletedCount++;
                }
                catch (Exception) { }
            }

            using var DeleteResultPanel = new AdvObjectItem("DeleteResultPanel", ComponentType.Page)
            {
                Items = new AdvObjectItems()
            };

            var Title = DeleteResultPanel.Items.Add("Title");
            Title.Title = new AdvObjectPart(User.Title(Consts.Delete));
            Title.Value = new ActionResult($"Delete Files on {drivePath} by Date: {targetDate:yyyy-MM-dd}");

            var Result = DeleteResultPanel.Items.Add("Result");
            Result.Title = new AdvObjectPart("Result");
            Result.Value = new ActionResult($"{deletedCount} file(s) deleted.");

            if (deletedCount == 0)
            {
                var NoFiles = DeleteResultPanel.Items.Add("NoFiles");
                NoFiles.Title = new AdvObjectPart("Info");
                NoFiles.Value = new ActionResult("No files found for the specified date.");
            }

            // The result is compiled without the page frame or Back link used by Status and List.
            return ElementCompiler.Compile(User, RunOption, DeleteResultPanel, RunOption.DrawOption, BaseDetail.GetList());

        }
        catch (Exception ex)
        {
            return new ActionResult("Error deleting files: " + ex.Message);
        }
    }
}
