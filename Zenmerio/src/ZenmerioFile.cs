/*
 * Lists and deletes the application's own files. Draw takes the action from the request and shows
 * the list, deletes one file, or draws a menu with a single List button. The list's Delete button
 * links back here with the row's file address as FilePath. Delete checks that path, removes the
 * file and draws the list again from the same parameters.
 */
using System;
using System.Linq;
using Consts = SmartFramework.Engine.FuncHelps.Titles;
public class ZenmerioFile
{
    private static string BaseUrl = "/admin/zenmerio/files/";

    /// <summary>
    /// Routes list and delete. Any other action draws the menu, whose Back link goes to /admin/.
    /// </summary>
    internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "list":
                return List(User, RunOption, BaseDetail);

            case "delete":
                return Delete(User, RunOption, BaseDetail);

            default:
            {
                using var Panel = new AdvObjectItem("Page", ComponentType.Page)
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

                var List = Buttons.Items.Add("List", SystemElementType.Button);
                List.Title = new AdvObjectPart(User.Title(Consts.List));
                List.Action = User.CreateUrl(RunOption, BaseUrl, "/List/");
                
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
    /// The application's files (its files root, as the backup list lists /files/backup/), each with
    /// a delete button.
    /// </summary>
    private static ActionResult List(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using AdvFiles files = Application.Files.Files(User, RunOption, Application.DefaultFilesUrl, "*.*", System.IO.SearchOption.AllDirectories);

        using var Panel = new AdvObjectItem("Panel", ComponentType.Page)
        {
            Items = new AdvObjectItems()
        };

        var Grid = Panel.Items.Add("Grid", ComponentType.Grid);
        Grid.Items = new AdvObjectItems();
        // A null file set is swapped for an empty one, so the grid still renders, with no rows.
        Grid.Data = BusinessFileHandler.ToData(User, RunOption, files ?? new AdvFiles());

        var Row = Grid.Items.Add("Row", ComponentType.Text);
        Row.Title = new AdvObjectPart(User.Title(Consts.RowNumber));
        Row.Value = new ActionResult("[inc(_Index)]");

        var FileName = Grid.Items.Add("FileAddress", ComponentType.Text);
        FileName.Title = new AdvObjectPart(User.Title(Consts.Name));

        var FileSize = Grid.Items.Add("FileLength", ComponentType.Text);
        FileSize.Title = new AdvObjectPart(User.Title(Consts.Size));

        var FileDate = Grid.Items.Add("FileLastWriteTime", ComponentType.Text);
        FileDate.Title = new AdvObjectPart(User.Title(Consts.Date));

        var Delete = Grid.Items.Add("Delete", ComponentType.Button);
        Delete.Title = new AdvObjectPart(User.Title(Consts.Delete));
        // Unlike the backup list, the link passes the row's full FileAddress rather than a folder
        // prefix plus name, and Delete checks it against the files root.
        Delete.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/?FilePath=[FileAddress]");

        using var PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks)
        {
            Items = new AdvObjectItems()
        };

        var Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.BackForm);

        // Back returns to this page's own menu, not to the admin root.
        Back.Action = User.CreateUrl(RunOption, BaseUrl);
        Back.Title = new AdvObjectPart(User.Title(Consts.Back));
        Back.Image = new AdvObjectImage("Back.png");

        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Consts.FileTitle),
                                     ElementCompiler.Compile(User, RunOption, Panel, RunOption.DrawOption, BaseDetail.GetList()),
                                     "ManageSecurity", "/admin/security/option/", "", PageLinks, BaseDetail);
    }
    /// <summary>
    /// Deletes the file named by FilePath (as the list's Delete button passes it), which must lie
    /// under the files root, and shows the list again.
    /// </summary>
    private static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // A missing FilePath becomes an empty string, which fails the prefix test below and gives
        // InvalidRequest rather than a null error.
        string filePath = BaseDetail.Get("FilePath") ?? "";
        // The ".." test looks for a whole path segment. "a..b" passes, but "/x/../y" fails whether
        // it uses forward or back slashes.
        if (!filePath.StartsWith(Application.DefaultFilesUrl, StringComparison.OrdinalIgnoreCase) || filePath.Split('/', '\\').Contains(".."))
        {
            return new ActionResult(User.Message(Messages.InvalidRequest));
        }
        if (!Application.Files.Exists(User, RunOption, filePath))
        {
            return new ActionResult(User.Message(Messages.NoRow));
        }
        using AdvResult result = Application.Files.Delete(User, RunOption, filePath);
        // Success is judged by the file being gone. The delete result's note, if any, follows the
        // error message.
        if (Application.Files.Exists(User, RunOption, filePath))
        {
            return new ActionResult(User.Message(Messages.ErrorInDelete) + " " + result?.Note);
        }
        // There is no catch here, so an exception from the file service leaves this method
        // unhandled.
        return List(User, RunOption, BaseDetail);
    }
}
