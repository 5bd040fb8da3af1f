/*
 * Serves the admin pages for a theme's color schemas: it lists them, shows an insert or edit grid,
 * saves posted values as a CSS file, and derives a palette from one primary color. Show reads the
 * theme name and an action segment from the request path, then dispatches to the matching handler.
 * Insert and edit both wrap the grid that ShowSchema builds in a page with a Back link. SaveSchema
 * writes every posted parameter except Name and Themes as a CSS custom property. BaseDetail
 * carries the posted parameters and also gets the "Themes" entry that Show adds.
 */
#pragma warning disable CS0105
using System;
using System.IO;
using SmartPlatform;
using System.Security.Policy;
using System.Linq.Expressions;
using System.Diagnostics.Metrics;
using static System.Collections.Specialized.BitVector32;
using Microsoft.AspNetCore.Http.Extensions;
using System.Net.NetworkInformation;
using Microsoft.AspNetCore.Http.Features;
using System.Drawing;

namespace BriveFen.Hosting.Admin
{
    internal static class ManageSchema
    {
        /// <summary>
        /// Only Code.GetActionType reads this field; the path prefixes used for stripping and for
        /// Back links below are written out as literals, so they must be kept in step with it.
        /// </summary>
        static string BaseUrl = "/admin/themes/schema/";
        public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // The theme name is lowercased and stored in BaseDetail under "Themes". That is why
            // SaveSchema must skip a "Themes" parameter when it writes variables.
            string Themes = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl).ToLower();
            BaseDetail.Add("Themes", Themes);
            // The action is the first segment after the theme prefix. For example,
            // "/admin/themes/schema/blue/edit/dark/" with Themes "blue" becomes "edit/dark/" and
            // then "edit". A path that ends at the theme gives "" and falls to the default case.
            string Action = RunOption.Page.Path(RunOption).ToLower().Replace("/admin/themes/schema/" + Themes + "/", "");
            if (Action.Contains("/"))
                Action = Action.Substring(0, Action.IndexOf("/"));
            switch (Action)
            {
                case "insert":
                    return Insertschema(User, RunOption, BaseDetail, Themes);
                case "edit":
                    return Editschema(User, RunOption, BaseDetail, Themes);
                // Delete reuses the edit view, and no removal is done here.
                case "delete":
                    return Editschema(User, RunOption, BaseDetail, Themes);
                case "save":
                    return SaveSchema(User, RunOption, BaseDetail, Themes);
                case "wizard":
                    return Wizardschema(User, RunOption, BaseDetail, Themes);
                default:
                    // The default view is a board with one flex-row section whose data is the
                    // theme's schema list. Its card's style and footer hold bracketed placeholders
                    // rather than literal values.
                    using (var w = new AdvObjectItem("board", ComponentType.Board))
                    {
                        w.Items = new AdvObjectItems();
                        var se = w.Items.Add("Section", ComponentType.Section, HtmlSectionType.FlexRow);
                        se.Items = new AdvObjectItems();
                        se.Data = ThemesCompiler.Schema(User, RunOption, Themes);
                        var ce = se.Items.AddByDivision("Card", ComponentType.Card, "sp-c-3");
                        ce.Items = new AdvObjectItems();
                        var co = ce.Items.Add("Div", ComponentType.Div);
                        co.Style.Append("height:128px;background:[--primary]");
                        ce.Footer = new AdvObjectPart("[NAME]");
                        using (var fl = new AdvObjectItem("PageLinks", ComponentType.Pagelink))
                        {
                            fl.Items = new AdvObjectItems();
                            var prv = fl.Items.Add("Back", ComponentType.Button);
                            prv.Action = User.CreateUrl(RunOption, "/admin/themes/");
                            prv.Title = new AdvObjectPart(User.Title(Titles.Back));
                            prv.Image = User.CreateIcon(RunOption, "/object/back.png");
                            // The return is inside both using blocks, so the board and the page
                            // links are disposed only after the page has been built.
                            return UltraPage.ShowPage(User, RunOption, "/admin/themes/schema/", User.Title(Titles.Themes), ElementCompiler.Compile(User, RunOption, w, RunOption.DrawOption, BaseDetail.GetList()), "ManageThemes", "", "", "", fl, BaseDetail);
                        }
                    }
            }
        }

        public static ActionResult Insertschema(AdvUser User, RunOption RunOption, Parameters BaseDetail, string Themes)
        {
            using (var fl = new AdvObjectItem("PageLinks", ComponentType.Pagelink))
            {
                fl.Items = new AdvObjectItems();
                var prv = fl.Items.Add("Back", ComponentType.Button);
                prv.Action = User.CreateUrl(RunOption, "/admin/themes/schema/" + Themes + "/");
                prv.Title = new AdvObjectPart(User.Title(Titles.Back));
                prv.Image = User.CreateIcon(RunOption, "/object/back.png");
                // Passing an empty schema name asks ThemesCompiler.schemaInfo for a blank entry to
                // fill in.
                return UltraPage.ShowPage(User, RunOption, "/admin/themes/schema/Insert/", User.Title(Titles.Compile), ShowSchema(User, RunOption, BaseDetail, Themes, ""), "ManageThemes", "", "", "", fl, BaseDetail);
            }
        }
        /// <summary>
        /// Builds a read-only popup grid from the schema data. The grid has a Row column that
        /// counts rows with the [inc(_Index)] expression instead of reading a field, an untitled
        /// UserId column, and Name and Color columns. The data object is disposed after compiling,
        /// so the compiled result must not depend on it staying alive.
        /// </summary>
        public static ActionResult ShowSchema(AdvUser User, RunOption RunOption, Parameters BaseDetail, string Themes, string schema)
        {
            using (var da = DetailCompiler.ToData(User, RunOption, ThemesCompiler.schemaInfo(User, RunOption, Themes, schema)))
            {
                using (var fl = new AdvObjectItem("Page", ComponentType.PopUp))
                {
                    fl.Items = new AdvObjectItems();
                    fl.Title = new AdvObjectPart(User.Title(Titles.General));
                    var Grid = fl.Items.Add("Grid", ComponentType.Grid);
                    Grid.Items = new AdvObjectItems();
                    Grid.Data = da;
                    Grid.AddAttribute(ItemAttribute.Href, "/admin/user/setting/");
                    Grid.ItemMode = InputMode.Read;
                    var RowColumn = Grid.Items.Add("Row", ComponentType.Text);
                    RowColumn.Title = new AdvObjectPart(User.Title(Titles.Row));
                    RowColumn.Value = new ActionResult("[inc(_Index)]");
                    RowColumn.ItemWidth = 35;
                    var UserIdColumn = Grid.Items.Add("UserId", ComponentType.Number);
                    var NameColumn = Grid.Items.Add("Name", ComponentType.Text);
                    NameColumn.Title = new AdvObjectPart(User.Title(Titles.Name));
                    NameColumn.ItemWidth = 70;
                    var ColorColumn = Grid.Items.Add("Color", ComponentType.Color);
                    ColorColumn.Title = new AdvObjectPart(User.Title(Titles.Color));
                    ColorColumn.ItemWidth = 70;
                    ColorColumn.ItemMode = InputMode.Read;
                    // The grid is compiled with no data row, so its rows come from Grid.Data.
                    return ElementCompiler.Compile(User, RunOption, fl, RunOption.DrawOption, (AdvDataRow)null, BaseDetail.GetList());
                }
            }
        }


        public static ActionResult Editschema(AdvUser User, RunOption RunOption, Parameters BaseDetail, string Themes)
        {
            // Takes the segment after "/edit/" as the schema name. For example,
            // "/admin/themes/schema/blue/edit/dark/x" gives "dark". The path is lowercased first,
            // so the name reaching ShowSchema is always lowercase.
            string Action = RunOption.Page.Path(RunOption).ToLower().Replace("/admin/themes/schema/" + Themes + "/edit/", "");
            if (Action.Contains("/"))
                Action = Action.Substring(0, Action.IndexOf("/"));
            using (var fl = new AdvObjectItem("PageLinks", ComponentType.Pagelink))
            {
                fl.Items = new AdvObjectItems();
                var prv = fl.Items.Add("Back", ComponentType.Button);
                prv.Action = User.CreateUrl(RunOption, "/admin/themes/schema/" + Themes + "/");
                prv.Title = new AdvObjectPart(User.Title(Titles.Back));
                prv.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, "/admin/themes/schema/" + Themes + "/edit/", User.Title(Titles.Edit), ShowSchema(User, RunOption, BaseDetail, Themes, Action), "ManageThemes", "", "", "", fl, BaseDetail);
            }
        }
        /// <summary>
        /// Turns the posted parameters into a :root block, in BaseDetail order. For example, Name
        /// "night", Themes "blue" and primary "#336699" give ":root {\n--primary:#336699;\n}\n",
        /// saved as blue/color/night.css under the default themes location.
        /// </summary>
        private static ActionResult SaveSchema(AdvUser User, RunOption RunOption, Parameters BaseDetail, string Themes)
        {
            var Content = new ActionResult(":root {\n");
            for (int i = 0; i < BaseDetail.Count; i++)
                if (BaseDetail[i].Name != "Name" && BaseDetail[i].Name != "Themes")
                    Content.Append("--" + BaseDetail[i].Name + ":" + BaseDetail[i].ToString() + ";\n");
            Content.Append("}\n");
            string Name = BaseDetail["Name"].ToString();
            // Both names go into the file path, so either one failing the check stops the save
            // before any write.
            if (!IsFileName(Themes) || !IsFileName(Name))
                return JavaScript.ShowNotice(User, LogType.Error, Titles.Saving, Messages.Failed, "", "");
            var res = Application.Files.SaveFile(User, RunOption, Content, Application.DefaultThemesUrl + Themes + "/color/" + Name + ".css", false, false, true, false);
            // Only admin-group users see the save error note. Other users get the generic failure
            // notice.
            if (res.ResultType == ResultType.Successful)
                return JavaScript.ShowNotice(User, LogType.Report, Titles.Save, Messages.Done, "", "");
            else if (User.IsAdminGroup)
                return JavaScript.ShowNotice(User, LogType.Error, Titles.Saving, Messages.Failed, res.Note, "");
            else
                return JavaScript.ShowNotice(User, LogType.Error, Titles.Saving, Messages.Failed, "", "");
        }

        /// <summary>
        /// Accepts a name only if it can be a single path segment. It rejects null or empty input,
        /// "." and "..", any slash, backslash or colon, and any character that is not valid in a
        /// file name.
        /// </summary>
        private static bool IsFileName(string name)
        {
            return !string.IsNullOrEmpty(name) && name != "." && name != ".."
                && name.IndexOfAny(new[] { '/', '\\', ':' }) < 0
                && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>
        /// Parses the posted "primary" color and replies with a script that calls SetColor once for
        /// each derived shade. Each shade comes from Colors.Change with a fixed offset: -20
        /// secondary, -40 dark, -50 title, -60 label, 20 light, 40 verylight and 60 header. The
        /// result is built as an ActionResult and then sent as plain script text through
        /// JavaScript.ShowScript.
        /// </summary>
        public static ActionResult Wizardschema(AdvUser User, RunOption RunOption, Parameters BaseDetail, string Themes)
        {
            string primary = BaseDetail["primary"].ToString();
            var result = new ActionResult(ResultType.Successful);
            var clr = ColorTranslator.FromHtml(primary);
            result.Append("SetColor('secondary','" + ColorTranslator.ToHtml(Colors.Change(clr, -20)) + "');");
            result.Append("SetColor('dark','" + ColorTranslator.ToHtml(Colors.Change(clr, -40)) + "');");
            result.Append("SetColor('light','" + ColorTranslator.ToHtml(Colors.Change(clr, 20)) + "');");
            result.Append("SetColor('verylight','" + ColorTranslator.ToHtml(Colors.Change(clr, 40)) + "');");
            result.Append("SetColor('header','" + ColorTranslator.ToHtml(Colors.Change(clr, 60)) + "');");
            result.Append("SetColor('title','" + ColorTranslator.ToHtml(Colors.Change(clr, -50)) + "');");
            result.Append("SetColor('label','" + ColorTranslator.ToHtml(Colors.Change(clr, -60)) + "');");
            return JavaScript.ShowScript(result.ToString());
        }
    }
}
