/*
 * Serves the backup admin pages under one base URL. Draw reads the action from the request and
 * passes it to the matching handler, or draws a menu with List and Status buttons. List shows
 * every file under /files/backup/ with Send and Delete buttons whose links carry the path as
 * FilePath; Send and Delete accept only paths inside that folder. Send copies a backup out through
 * the business file service in 1 MiB pieces, Recive reads a byte range of a file, and Status sums
 * up the folder. Each handler builds a tree of page items and compiles it with the request's
 * parameters.
 */
using System;
using System.IO;
using System.Linq;

using Consts = SmartFramework.Engine.FuncHelps.Titles;

public static partial class ZenmerioBackup
{
    /// <summary>
    /// Every button link and the Back target of List and Status are built from this prefix, and
    /// Code.GetActionType is given it to find the action part of the request.
    /// </summary>
    private static string BaseUrl = "/admin/zenmerio/backup/";

    internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Any action not in this list, including none at all, falls to the default menu page.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "list":
                return List(User, RunOption, BaseDetail);
            case "send": 
                return Send(User, RunOption, BaseDetail);
            case "status":
                return Status(User, RunOption, BaseDetail);
            case "recive":
                return Recive(User, RunOption, BaseDetail);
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

                var list = Buttons.Items.Add("list", SystemElementType.Button);
                list.Title = new AdvObjectPart(User.Title(Consts.List));
                list.Action = User.CreateUrl(RunOption, BaseUrl, "/list/");

                var Status = Buttons.Items.Add("Status", SystemElementType.Button);
                Status.Title = new AdvObjectPart(User.Title(Consts.Status));
                Status.Action = User.CreateUrl(RunOption, BaseUrl, "/Status/");

                using var PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks)
                {
                    Items = new AdvObjectItems()
                };

                var Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.BackForm);

                Back.Action = User.CreateUrl(RunOption,  "/admin/");
                Back.Title = new AdvObjectPart(User.Title(Consts.Back));
                Back.Image = new AdvObjectImage("Back.png");


                // The menu is compiled with the request's parameters and wrapped in the shared
                // page frame, with PageLinks holding a Back link to /admin/.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Consts.FileTitle), ElementCompiler.Compile(User, RunOption, Panel, RunOption.DrawOption, BaseDetail.GetList()),
                                             "ManageSecurity", "/admin/security/option/", "", PageLinks, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Lists the backup folder and its subfolders as an explorer grid; each column item is keyed by
    /// a field name of the file data that BusinessFileHandler.ToData produces.
    /// </summary>
    private static ActionResult List(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using AdvFiles files = Application.Files.Files(User, RunOption, "/files/backup/", "*.*", System.IO.SearchOption.AllDirectories);

        using var Panel = new AdvObjectItem("Panel", ComponentType.Page)
        {
            Items = new AdvObjectItems()
        };

        var Grid = Panel.Items.Add("Grid", ComponentType.ExplorerControl);
        Grid.Items = new AdvObjectItems();
        Grid.Data = BusinessFileHandler.ToData(User, RunOption, files);

        var Row = Grid.Items.Add("Row");
        Row.Title = new AdvObjectPart(User.Title(Consts.RowNumber));
        Row.Value = new ActionResult("[inc(_Index)]");

        var FileCode = Grid.Items.Add("FileCode");
        FileCode.Title = new AdvObjectPart(User.Title(Titles.File));

        var FileName = Grid.Items.Add("FileName");
        FileName.Title = new AdvObjectPart(User.Title(Consts.Name));

        var FileSize = Grid.Items.Add("FileLength");
        FileSize.Title = new AdvObjectPart(User.Title(Consts.Size));

        var FileDate = Grid.Items.Add("FileLastWriteTime");
        FileDate.Title = new AdvObjectPart(User.Title(Consts.Date));

        var Send = Grid.Items.Add("Send", ComponentType.Button);
        Send.Title = new AdvObjectPart(User.Title(Consts.Send));
        // The link puts /files/backup/ before the row's FileName, which gives the exact prefix
        // that Send and Delete require.
        Send.Action = User.CreateUrl(RunOption, BaseUrl, "/send/?FilePath=/files/backup/[FileName]");

        var Delete = Grid.Items.Add("Delete", ComponentType.Button);
        Delete.Title = new AdvObjectPart(User.Title(Consts.Delete));
        Delete.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/?FilePath=/files/backup/[FileName]");

        using var PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks)
        {
            Items = new AdvObjectItems()
        };

        var Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.BackForm);

        Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
        Back.Title = new AdvObjectPart(User.Title(Consts.Back));
        Back.Image = new AdvObjectImage("Back.png");

        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Consts.FileTitle),
                                     ElementCompiler.Compile(User, RunOption, Panel, RunOption.DrawOption, BaseDetail.GetList()),
                                     "ManageSecurity", "/admin/security/option/", "", PageLinks, BaseDetail);

    }
    /// <summary>
    /// Builds only the form body, with name and range boxes and a Download button posting to the
    /// recive action. It returns compiled items without the page frame, so a caller must place it
    /// inside a page.
    /// </summary>
    internal static ActionResult DrawDownloadPage(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using var DownloadPanel = new AdvObjectItem("DownloadPanel", ComponentType.Page)
        {
            Items = new AdvObjectItems()
        };

        var FileInput = DownloadPanel.Items.Add("FileInput", ComponentType.TextBox);
        FileInput.Title = new AdvObjectPart(User.Title(Consts.Name));

        var RangeInput = DownloadPanel.Items.Add("RangeInput", ComponentType.TextBox);
        RangeInput.Title = new AdvObjectPart(User.Title(Consts.Range));

        var DownloadButton = DownloadPanel.Items.Add("DownloadButton", ComponentType.Button);
        DownloadButton.Action = User.CreateUrl(RunOption, BaseUrl, "/recive/");
        DownloadButton.Title = new AdvObjectPart(User.Title(Consts.Download));
        return ElementCompiler.Compile(User, RunOption, DownloadPanel, RunOption.DrawOption, BaseDetail.GetList());
    }
    /// <summary>
    /// Copies one backup file to the business file service. The first piece is uploaded to create
    /// the remote file and its address, and later pieces are written into that file. An
    /// UploadedBytes parameter lets a copy resume part way through the source.
    /// </summary>
    private static ActionResult Send(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        try
        {
            string filePath = BaseDetail.Get("FilePath");
            // A path is accepted only if it starts with /files/backup/ (in any case) and contains
            // ".." nowhere, not even inside a name such as a..b.
            if (string.IsNullOrEmpty(filePath) || !filePath.StartsWith("/files/backup/", StringComparison.OrdinalIgnoreCase) || filePath.Contains(".."))
            {
                return new ActionResult(User.Message(Messages.NoRow));
            }
            int chunkSize = 1024 * 1024;
            var fileInfo = User.Business(RunOption).Files.FileInfo(User, RunOption, filePath);
            long totalBytes = fileInfo.Length;

            if (!User.Business(RunOption).Files.Exists(User, RunOption, filePath))
            {
                return new ActionResult(User.Message(Messages.NoRow));
            }


            long uploadedBytes = 0;
            // A missing or unparsable UploadedBytes value means starting at byte 0 of the source.
            if (!BaseDetail.IsNullOrEmpty("UploadedBytes") && long.TryParse(BaseDetail.Get("UploadedBytes"), out long parsed))
                uploadedBytes = parsed;

            // These values are set before the loop because Upload receives them through
            // BaseDetail.GetList() and needs them to name the remote file.
            BaseDetail.AddReplace("FileName", Path.GetFileName(filePath));
            BaseDetail.AddReplace("Directory", "backup");
            using (var fs = User.Business(RunOption).Files.Open(User, RunOption, filePath, FileMode.Open))
            {
                fs.Seek(uploadedBytes, SeekOrigin.Begin);
                byte[] buffer = new byte[chunkSize];
                int read;
                string fileAddress = null;
                // first holds the source offset that the remote file begins at. For example,
                // resuming at 1048576 makes the first piece read become byte 0 of the new remote
                // file.
                long first = uploadedBytes;

                while ((read = fs.Read(buffer, 0, buffer.Length)) > 0)
                {
                    // The first piece makes the file; each next piece is written after it in that file.
                    if (fileAddress != null)
                    {
                        using var piece = User.Business(RunOption).Files.Open(User, RunOption, fileAddress, FileMode.Open);
                        // The write position is the source offset minus first. Resuming at
                        // 1048576, the piece read at 2097152 lands at 1048576 in the remote file.
                        piece.Seek(uploadedBytes - first, SeekOrigin.Begin);
                        piece.Write(buffer, 0, read);
                    }
                    else
                    {
                        var res = User.Business(RunOption).Files.Upload(User, RunOption, buffer.Take(read).ToArray(), out fileAddress, BaseDetail.GetList());

                        // The upload counts only if it reports OK and its text contains "success"
                        // in quotes. Anything else ends the copy at once, leaving any pieces
                        // already sent in place.
                        if (res.ResultType != ResultType.OK || !res.Contains("\"success\""))
                        {
                            return new ActionResult(User.Message(Messages.CommunicationError));
                        }
                    }

                    uploadedBytes += read;
                    BaseDetail.Add("UploadedBytes", uploadedBytes, FieldType.Int);
                    // Progress uses whole-number division. For a 2621440-byte file read in
                    // 1048576-byte pieces, it goes 40, 80, 100. An empty file never enters the
                    // loop, so the total is never used as a divisor.
                    BaseDetail.Add("Progress", (100 * uploadedBytes / totalBytes), FieldType.Int);
                }
            }
            return new ActionResult(User.Message(Messages.Successful));
        }
        catch (Exception e)
        {
            // Any failure, such as a missing file or an I/O error, comes back as an exception
            // result carrying the message text.
            return new ActionResult(ResultType.Exception, e.Message);
        }
    }
    /// <summary>
    /// Draws a summary cell for the backup folder and its subfolders: number of files, total size
    /// and newest file.
    /// </summary>
    private static ActionResult Status(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using AdvFiles files = Application.Files.Files(User, RunOption, "/files/backup/", "*.*", System.IO.SearchOption.AllDirectories);

        using var DownloadPanel = new AdvObjectItem("DownloadPanel", ComponentType.Page)
        {
            Items = new AdvObjectItems()
        };

        // The backups the list shows, summed up: how many, their size and the newest one.
        int count = 0;
        long totalBytes = 0;
        AdvFile last = null;
        if (files != null)
            foreach (AdvFile file in files)
            {
                count++;
                totalBytes += file.Length;
                // The strict comparison keeps the first file found when two have the same write
                // time.
                if (last == null || file.LastWriteTime > last.LastWriteTime) last = file;
            }

        var detail = DownloadPanel.Items.Add("BackupStatus", ComponentType.PanelFrameCell);
        detail.Items = new AdvObjectItems();

        var backups = detail.Items.Add("Count");
        backups.Title = new AdvObjectPart("Backups");
        backups.Value = new ActionResult(count.ToString());

        var size = detail.Items.Add("Size");
        size.Title = new AdvObjectPart("Total Size");
        // Bytes are shown as MiB with two decimals, so 3145728 bytes shows as "3.00 MB" and an
        // empty folder as "0.00 MB".
        size.Value = new ActionResult($"{totalBytes / (1024.0 * 1024):F2} MB");

        var newest = detail.Items.Add("Last");
        newest.Title = new AdvObjectPart("Last Backup");
        newest.Value = new ActionResult(last == null ? "-" : $"{last.FileName}, {last.LastWriteTime:yyyy-MM-dd HH:mm:ss}");

        using var PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks)
        {
            Items = new AdvObjectItems()
        };

        var Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.BackForm);

        Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
        Back.Title = new AdvObjectPart(User.Title(Consts.Back));
        Back.Image = new AdvObjectImage("Back.png");

        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Consts.FileTitle),
                                    ElementCompiler.Compile(User, RunOption, DownloadPanel, RunOption.DrawOption, BaseDetail.GetList()),
                                    "ManageSecurity", "/admin/security/option/", "", PageLinks, BaseDetail);
    }

    /// <summary>
    /// Reads a byte range of the file named by FilePath, taking the range from a Range parameter
    /// written like an HTTP byte range.
    /// </summary>
    private static ActionResult Recive(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        try
        {
            string filePath = BaseDetail.Get("FilePath");
            var fileInfo = User.Business(RunOption).Files.FileInfo(User, RunOption, filePath);
            long fileSize = fileInfo.Length;

            if (!User.Business(RunOption).Files.Exists(User, RunOption, filePath))
            {
                return new ActionResult(User.Message(Messages.NoRow));
            }


            // Parse range header (e.g. "bytes=0-1023")
            string rangeHeader = BaseDetail.Get("Range");
            // With no Range value the whole file is taken, from byte 0 to the last byte.
            long start = 0, end = fileSize - 1;

            if (!string.IsNullOrEmpty(rangeHeader))
            {
                // "bytes=1024-" gives start 1024 and, for a 2048-byte file, end 2047. A start or
                // end that is not a number makes long.Parse throw, which returns the exception
                // result.
                var range = rangeHeader.Replace("bytes=", "").Split('-');
                start = long.Parse(range[0]);
                if (range.Length > 1 && !string.IsNullOrEmpty(range[1]))
                {
                    end = long.Parse(range[1]);
                }
            }

            // A range is rejected if it starts below 0, ends past the last byte, or starts after
            // it ends. For example, "bytes=10-5" is refused.
            if (start < 0 || end >= fileSize || start > end)
            {
                return new ActionResult(User.Message(Messages.InvalidRange));
            }

            // The buffer is sized inclusively: for the range 0 to 1023 it holds 1024 bytes.
            byte[] fileChunk = new byte[end - start + 1];
            using (var fs = User.Business(RunOption).Files.Open(User, RunOption, filePath, FileMode.Open))
            {
                fs.Seek(start, SeekOrigin.Begin);
                fs.Read(fileChunk, 0, fileChunk.Length);
            }

            return new ActionResult(User.Message(Messages.Successful));
        }
        catch (Exception e)
        {
            return new ActionResult(ResultType.Exception, e.Message);
        }
    }
    /// <summary>
    /// Deletes the backup file named by FilePath (as the list's Delete button passes it) and shows
    /// the list again; a file that is still there afterwards reports ErrorInDelete.
    /// </summary>
    private static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        try
        {
            string filePath = BaseDetail.Get("FilePath");
            // The same folder and ".." rules as Send, so a Delete link can remove nothing outside
            // /files/backup/.
            if (string.IsNullOrEmpty(filePath) || !filePath.StartsWith("/files/backup/", StringComparison.OrdinalIgnoreCase) || filePath.Contains(".."))
            {
                return new ActionResult(User.Message(Messages.NoRow));
            }
            if (!Application.Files.Exists(User, RunOption, filePath))
            {
                return new ActionResult(User.Message(Messages.NoRow));
            }
            using AdvResult result = Application.Files.Delete(User, RunOption, filePath);
            // Success is judged by the file being gone, not by the returned result. The result's
            // note, if any, is added to the error text.
            if (Application.Files.Exists(User, RunOption, filePath))
            {
                return new ActionResult(User.Message(Messages.ErrorInDelete) + " " + result?.Note);
            }
            // After a delete the list is drawn again from the same parameters, so the removed row
            // disappears.
            return List(User, RunOption, BaseDetail);
        }
        catch (Exception e)
        {
            return new ActionResult(ResultType.Exception, e.Message);
        }
    }

}
