/*
 * Renders the admin page that lists the models of one program. Draw asks Code.GetActionType for
 * the current action against BaseUrl. When that action is "search", Draw returns only the grid
 * built by Search. Otherwise it builds a back button and a title, then hands them to
 * UltraPage.ShowPage, with Search's grid as the page body. Search loads the rows through
 * ProgramModelHandler.Loads for the selected program id and compiles a three-column grid: row
 * number, BusinessId and LanguageId.
 */
using SmartPlatform;
using SmartPlatform.Objects;
using System;
using System.Linq;

namespace SmartPortal.Model
{
    /// <summary>
    /// Model management. This class includes all scripts and layouts as well as view functions to 
    /// manage models for processor calls.
    /// </summary>
    public static class ManageProgramModel
    {
        /// <summary>
        /// Base url for class.
        /// </summary>
        private static string BaseUrl = "/admin/program/model/";

        /// <summary>
        /// Draw screen layout.
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="BaseDetail"></param>
        /// <param name="SelectProgram"></param>
        /// <returns></returns>
        internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail,
            ProgramInfo SelectProgram)
        {
            // Lets get current action.
            string Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

            // Lets check the user is asking to do and delegate the work out to more focused methods.
            if (Action == "search")
            {
                // The "search" action returns the bare compiled grid with no page frame, back
                // button or title. Any other action, including an empty one, falls through and
                // builds the full page, which calls Search as well.
                return Search(User, RunOption, BaseDetail, SelectProgram);
            }

            // Define structure.
            using (AdvObjectItem Structure = new AdvObjectItem("Page", ComponentType.Page, HtmlDivisionType.Division))
            {
                // Add children.
                Structure.Items = new AdvObjectItems();

                // Lets define a parent area.
                var Parent = Structure.Items.Add("Form", ComponentType.Form);

                // Lets add children.
                Parent.Items = new AdvObjectItems();

                // Lets add an action target.
                Parent.Action = User.CreateUrl(RunOption, BaseUrl);

                // Set appearance.
                Parent.Class.Append(PlatformClass.FloatingPage);

                // Lets add an action title.
                var Title = Parent.Items.Add("Text", ComponentType.Text);

                // Lets add a page change area.
                using (var PageLinks = new AdvObjectItem("PageLinks", ComponentType.Panel))
                {
                    // Lets add children.
                    PageLinks.Items = new AdvObjectItems();

                    // Lets define a control to switch to editor manager.
                    var ManageGo = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Postback);

                    // Lets wire the action when referer is coming from programs.
                    if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
                    {
                        // The comparison ignores case, so "detail", "Detail" and "DETAIL" all send
                        // the back button to the program detail page, with the id passed as
                        // ProgramId.
                        ManageGo.Action = User.CreateUrl(RunOption, "/admin/program/detail/?ProgramId=" +
                            SelectProgram.ProgramId);
                    }
                    else
                    {
                        // Any other _Source value, including a missing one, returns to the advance
                        // page, with the id passed in the lower-case programid key.
                        ManageGo.Action = User.CreateUrl(RunOption, "/admin/program/advance/?programid=" +
                            SelectProgram.ProgramId);
                    }

                    // Set appearance.
                    ManageGo.Title = new AdvObjectPart(User.Title(Titles.BackToFore));
                    // The icon path is resolved through CreateIcon for the current RunOption
                    // rather than used as a raw link.
                    ManageGo.Image = User.CreateIcon(RunOption, "/object/back.png");

                    // Lets read the text value.
                    string ObjectTitle = User.Title(Titles.Model) + ":" + Code.GetProgramTitle(User, SelectProgram);

                    // Finally return page.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, ObjectTitle, Search(User, 
                        RunOption, BaseDetail, SelectProgram), "User", "", "", PageLinks, BaseDetail);
                }
            }
        }

        /// <summary>
        /// Draw models.
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="BaseDetail"></param>
        /// <param name="SelectProgram"></param>
        /// <returns></returns>
        internal static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail,
            ProgramInfo SelectProgram)
        {
            // Define a grid.
            using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
            {
                // Add children.
                Grid.Items = new AdvObjectItems();

                // Read and set data source.
                Grid.Data = ProgramModelHandler.Loads(User, RunOption, SelectProgram.ProgramId);

                // Add row number.
                var Row = Grid.Items.Add("Row", ComponentType.Link);
                Row.Title = new AdvObjectPart(User.Title(Titles.Row));
                // The value is the literal template string "[inc(_index)]", not a number computed
                // here, so the row numbering comes from how ElementCompiler renders this text for
                // each row.
                Row.Value = new ActionResult("[inc(_index)]");
                Row.Class.Append("sp-center");
                // Only the row-number column gets a fixed width of 35 and the centering class; the
                // two data columns below keep the grid's defaults.
                Row.ItemWidth = 35;

                // Lets add data binding systems.
                Row = Grid.Items.Add("BusinessId", ComponentType.Link);
                // The column is keyed by BusinessId, one of the fields loaded by
                // ProgramModelHandler.Loads, and takes its heading from the user's Business title.
                Row.Title = new AdvObjectPart(User.Title(Titles.Business));

                // Lets add data binding systems.
                Row = Grid.Items.Add("LanguageId", ComponentType.Link);
                // The language column is the last item, so the grid shows exactly three columns in
                // the order row, business, language.
                Row.Title = new AdvObjectPart(User.Title(Titles.Language));

                // Lets render grid.
                return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }
}
