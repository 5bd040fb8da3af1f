/*
 * Serves the admin pages that list, and act on, the objects belonging to one program. Objects is
 * the entry point. An empty action shows the full page through Show. Any other action first needs
 * an integer ObjectId in the request, and then goes to LogObject or DeleteObject. Show wraps the
 * grid from Search in a page with a back button and a title. Search filters ObjectHandler.Loads by
 * the selected ProgramId and the current page index, and adds data columns plus per-row buttons
 * whose links carry [ObjectId] or [ObjectName] tokens. An empty result set gives a not-found note
 * instead of a grid. Deletion takes two requests: one without Confirm renders a form that posts
 * back Confirm=true with the ids, and the second request opens and deletes the object.
 */
using SmartPlatform;
using SmartPlatform.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SmartPortal.Model
{
    /// <summary>
    /// Object management. Manages all data layout for user asking to manage objects.
    /// This layout manages objects.
    /// </summary>
    internal static class ManageProgramObject     
    {
        /// <summary>
        /// Base url.
        /// </summary>
        private static string BaseUrl = "/admin/program/objects/";

        /// <summary>
        /// Manage objects under active programs.
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="BaseDetail"></param>
        /// <param name="SelectProgram"></param>
        /// <returns></returns>
        public static ActionResult Objects(AdvUser User, RunOption RunOption, Parameters BaseDetail,
            ProgramInfo SelectProgram)
        {
            // Get action.
            string Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

            // Lets determine what user is asking us for.
            if (Action == "")
            {
                // An empty action string is the plain page request, so it alone skips the ObjectId
                // check and shows the whole listing.
                return Show(User, RunOption, BaseDetail, SelectProgram);
            }
            else
            {
                // Lets read any entry.
                int ObjectId = 0;

                // Lets check if we have enough information to serve user with description.
                if (!BaseDetail.IsNull("ObjectId") &&
                    int.TryParse(BaseDetail["ObjectId"].ToString(), out ObjectId))
                {
                    // Lets get action.
                    Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

                    // Lets define a switch to viewer.
                    switch (Action)
                    {
                        // The action is read again from the same list and BaseUrl, so it equals
                        // the value tested above; "log" passes the already-parsed integer id to
                        // LogObject.
                        case "log":
                            return LogObject(User, RunOption, BaseDetail, ObjectId);
                        // "delete" handles both steps of removal; DeleteObject tells the first
                        // request from the confirmed one by whether Confirm is present.
                        case "delete":
                            return DeleteObject(User, RunOption, BaseDetail, ObjectId);
                        // The switch handles only log and delete, so any other action that comes
                        // with a valid id gets the undefined-action message as a plain result
                        // rather than a notice.
                        default:
                            return new ActionResult(User.Message(Messages.ActionIsUnDefined));
                    }
                }
                else
                {
                    // A missing ObjectId, or one that int.TryParse rejects (such as "abc", "12.5"
                    // or "99999999999", which overflows int), ends here with an error notice, and
                    // no handler runs.
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Information),
                        User.Message(Messages.InformationIsInValid), "");
                }
            }
        }

        /// <summary>
        /// Show page.
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="BaseDetail"></param>
        /// <param name="SelectProgram"></param>
        /// <returns></returns>
        public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail,
                    ProgramInfo SelectProgram)
                {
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
                                // A case-insensitive "detail" in _Source sends the back button to
                                // the program detail page, passing the id in the ProgramId key.
                                ManageGo.Action = User.CreateUrl(RunOption, "/admin/program/detail/?ProgramId=" +
                                    SelectProgram.ProgramId);
                            }
                            else
                            {
                                // Any other _Source value, including none at all, returns to the
                                // advance page, passing the id in the lower-case programid key.
                                ManageGo.Action = User.CreateUrl(RunOption, "/admin/program/advance/?programid=" +
                                    SelectProgram.ProgramId);
                            }

                            // Set appearance.
                            ManageGo.Title = new AdvObjectPart(User.Title(Titles.BackToFore));
                            // The back icon is resolved through CreateIcon for the current
                            // RunOption.
                            ManageGo.Image = User.CreateIcon(RunOption, "/object/back.png");

                            // Lets read the text value.
                            string ObjectTitle = User.Title(Titles.Objects) + ":" + Code.GetProgramTitle(User, SelectProgram);

                            // Finally return page.
                            return UltraPage.ShowPage(User, RunOption, BaseUrl, ObjectTitle, Search(User, RunOption, BaseDetail, SelectProgram), "User", "", "", PageLinks, BaseDetail);
                        }
                    }
                }

        /// <summary>
        /// Search and display structures.
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="BaseDetail"></param>
        /// <param name="SelectProgram"></param>
        /// <returns></returns>
        public static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail,
                    ProgramInfo SelectProgram)
                {
                    // Lets set condition to search for the specific program type.
                    AdvObjectConditions Filters = new AdvObjectConditions();
                    // The single filter is an equality test on ProgramId, sent as a string-typed
                    // field, so only objects of the selected program are loaded.
                    Filters.Add(User, RunOption, "ProgramId", SelectProgram.ProgramId, FieldType.StringType, "=");

                    // Define structure.
                    using (AdvObjectItem Structure = new AdvObjectItem("Page", ComponentType.Page, HtmlDivisionType.Division))
                    {
                        // Add children.
                        Structure.Items = new AdvObjectItems();

                        // Define a grid.
                        var Grid = Structure.Items.Add("Grid", ComponentType.Grid);

                        // Add children.
                        Grid.Items = new AdvObjectItems();

                        // Add row number.
                        var Row = Grid.Items.Add("Row", ComponentType.Link);
                        // The row number is the template text "[inc(_index)]", which is evaluated
                        // when ElementCompiler renders the grid, not here.
                        Row.Value = new ActionResult("[inc(_index)]");
                        Row.Title = new AdvObjectPart(User.Title(Titles.Row));
                        Row.Class.Append("sp-center");
                        Row.ItemMinWidth = 50;
                        Row.ItemWidth = 35;

                        // Lets add data binding systems.
                        Row = Grid.Items.Add("ObjectCode", ComponentType.Link);
                        // Each data column below is keyed by an object field name and headed by a
                        // title from the user's localized titles; the code column gets a minimum
                        // width of 75 and a width of 100.
                        Row.Title = new AdvObjectPart(User.Title(Titles.Code));
                        Row.ItemMinWidth = 75;
                        Row.ItemWidth = 100;

                        // Lets add data binding systems.
                        Row = Grid.Items.Add("ObjectHash", ComponentType.Link);
                        // The ObjectHash field is shown under the Key heading, with the same
                        // sizing as the code column.
                        Row.Title = new AdvObjectPart(User.Title(Titles.Key));
                        Row.ItemMinWidth = 75;
                        Row.ItemWidth = 100;

                        // Lets add data binding systems.
                        Row = Grid.Items.Add("ObjectName", ComponentType.Link);
                        // The name column is sized 100 and 100. Its ObjectName field is the same
                        // value that the Advance button's [ObjectName] token refers to.
                        Row.Title = new AdvObjectPart(User.Title(Titles.Name));
                        Row.ItemMinWidth = 100;
                        Row.ItemWidth = 100;

                        // Lets add data binding systems.
                        Row = Grid.Items.Add("ObjectTitle", ComponentType.Link);
                        Row.Title = new AdvObjectPart(User.Title(Titles.Title));
                        Row.ItemMinWidth = 100;
                        Row.ItemWidth = 100;

                        // Lets add data binding systems.
                        Row = Grid.Items.Add("ObjectType", ComponentType.Link);
                        Row.Title = new AdvObjectPart(User.Title(Titles.Type));
                        Row.ItemMinWidth = 100;
                        Row.ItemWidth = 100;

                        // Lets add data binding systems.
                        Row = Grid.Items.Add("ObjectStructure", ComponentType.Link);
                        Row.Title = new AdvObjectPart(User.Title(Titles.Type));
                        Row.ItemMinWidth = 100;
                        Row.ItemWidth = 100;

                        // Lets add data binding systems.
                        Row = Grid.Items.Add("UpdateDate", ComponentType.Link);
                        // The last data column is the update date. The button columns follow it,
                        // so buttons always appear to the right of the data.
                        Row.Title = new AdvObjectPart(User.Title(Titles.Update));
                        Row.ItemMinWidth = 100;
                        Row.ItemWidth = 100;

                        // Check if the reader is adminstrator in order to set additional methods.
                        if (User.IsAdministrator)
                        {
                            // Lets add button property.
                            var Command = Grid.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Postback);
                            // The Delete button column exists only when the user is an
                            // administrator; other users get no Delete column at all, not a hidden
                            // one. Its link goes to BaseUrl plus /delete/ with ProgramId and an
                            // [ObjectId] token. That link supplies the "delete" action and the
                            // ObjectId that Objects parses before it calls DeleteObject.
                            Command.ItemWidth = 35;

                            // Lets wire the action.
                            Command.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ProgramId=" +
                                    SelectProgram.ProgramId + "&ObjectId=[ObjectId]");

                            // Lets setup content.
                            Command.Title = new AdvObjectPart(User.Title(Titles.Remove));
                            // The Delete button is limited by the AvailableMode attribute set to
                            // Approve, so being an administrator decides whether the column
                            // exists, and the mode decides when the button is available.
                            Command.Image = User.CreateIcon(RunOption, "/object/Delete.png");

                            // Finally define when the delete button can be displayed.
                            Command.AddAttribute(ItemAttribute.AvailableMode, Ultra_Type.Approve);

                        }

                        // Lets add button property.
                        var ObjectScan = Grid.Items.Add("Update", ComponentType.Button, HtmlButtonType.Postback);
                        // The Update button is added for every user, with the same Approve mode as
                        // Delete, and links to BaseUrl plus /update/ with the program id and an
                        // [ObjectId] token.
                        ObjectScan.ItemWidth = 35;

                        // Lets wire the action.
                        ObjectScan.Action = User.CreateUrl(RunOption, BaseUrl, "/update/?ProgramId=" +
                                SelectProgram.ProgramId + "&ObjectId=[ObjectId]");

                        // Lets setup content.
                        ObjectScan.Title = new AdvObjectPart(User.Title(Titles.Update));
                        ObjectScan.Image = User.CreateIcon(RunOption, "/object/Update.png");

                        // Finally define when the update button can be displayed.
                        ObjectScan.AddAttribute(ItemAttribute.AvailableMode, Ultra_Type.Approve);

                        // Lets add button property.
                        ObjectScan = Grid.Items.Add("Advance", ComponentType.Button, HtmlButtonType.Postback);
                        // The Advance button leaves this page's routes and links to
                        // /admin/advance/quick/, identifying the row by its [ObjectName] token
                        // instead of the numeric id.
                        ObjectScan.ItemWidth = 35;

                        // Lets wire the action.
                        ObjectScan.Action = User.CreateUrl(RunOption, "/admin/advance/quick/?ObjectName=[ObjectName]&ProgramId=" +
                                SelectProgram.ProgramId);

                        // Lets setup content.
                        ObjectScan.Title = new AdvObjectPart(User.Title(Titles.Analyze));
                        // The Analyze button is limited to the IT available mode, unlike the two
                        // Approve buttons before it.
                        ObjectScan.Image = User.CreateIcon(RunOption, "/object/Advance.png");

                        // Finally define when the analyze button can be displayed.
                        ObjectScan.AddAttribute(ItemAttribute.AvailableMode, Ultra_Type.IT);

                        // Press data.
                        using (ActionResult ResultantData = new ActionResult(ResultType.Success))
                        {
                            // Lets read data to display.
                            using (Grid.Data = ObjectHandler.Loads(User, RunOption, Filters,
                                Code.GetPageIndex(BaseDetail.GetList())))
                            {
                                // Lets check we have information to process.
                                if (!Grid.Data.Empty())
                                {
                                    // Lets add attribute to display a text they can filter contents in this page.
                                    Grid.AddAttribute(ItemAttribute.FilterButton, true);

                                    // Lets set row limits to show.
                                    Grid.AddAttribute(ItemAttribute.RowLimit, Application.MaxRowCount);

                                    // Lets render grid.
                                    return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList());
                                }
                                else
                                {
                                    // Lets draw notification text.
                                    return UltraPage.ShowNote(User, RunOption, ResultType.NotFound,
                                        User.Title(Titles.NoResults), User.Message(Messages.NoResults), "", "", "");
                                }
                            }
                        }
                    }
                }

        /// <summary>
        /// Show log layout.
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="BaseDetail"></param>
        /// <param name="ObjectId"></param>
        /// <returns></returns>
        private static ActionResult LogObject(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
        {
            return new ActionResult(ResultType.Success);
        }

        /// <summary>
        /// Show delete layout.
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="BaseDetail"></param>
        /// <param name="ObjectId"></param>
        /// <returns></returns>
        private static ActionResult DeleteObject(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
        {
            // Get program id.
            string ProgramId = BaseDetail["ProgramId"].ToString();

            // Lets check we have confirmation.
            if (BaseDetail["Confirm"] != null)
            {
                // Lets check we hae confirmation.
                if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
                {
                    // Open structure.
                    using (AdvObject Structure = ObjectHandler.Open(User, RunOption, ObjectId, false, false))
                    {
                        // Delete structure.
                        var Results = ObjectHandler.DeleteObject(User, RunOption, Structure);

                        // Lets check output information.
                        if (Results.ResultType == ResultType.Success)
                        {
                            // On success the removal notice is chained with a script that opens
                            // this listing again for the ProgramId read from the request, so the
                            // user lands back on the refreshed grid.
                            return JavaScript.ShowNotice(LogType.Process, User.Title(Titles.Information),
                                User.Message(Messages.RecordIsRemoved), "").Append(JavaScript.ShowPage(BaseUrl + "/?ProgramId=" + ProgramId, ""));
                        }
                        else
                        {
                            // Any result type other than Success gets the same generic error
                            // notice, and the user stays on the current page.
                            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error),
                                User.Message(Messages.UnknowError), "");
                        }
                    }
                }
                else
                {
                    // Confirm is present but Code.CheckBoolean rejects its text, so the action is
                    // cancelled before any object is opened.
                    return JavaScript.ShowNotice(LogType.Cancel, User.Title(Titles.Information),
                        User.Message(Messages.ActionIsCanceled), "");
                }
            }
            else
            {
                // Define structure.
                using (AdvObjectItem Structure = new AdvObjectItem("Page", ComponentType.Page))
                {
                    // Add children.
                    Structure.Items = new AdvObjectItems();

                    // Define a form bind.
                    var Form = Structure.Items.Add("Form", ComponentType.Form);

                    // Add children.
                    Form.Items = new AdvObjectItems();

                    // Lets define a structure destination.
                    Form.Action = User.CreateUrl(RunOption, BaseUrl);

                    // Add a return value for confirmation.
                    var Confirm = Form.Items.Add("Confirm", ComponentType.Value);

                    // Set confirmation value.
                    Confirm.Value = new ActionResult("true");

                    // Lets add object id.
                    var ObjectKey = Form.Items.Add("ObjectId", ComponentType.Value);

                    // Lets set object id.
                    ObjectKey.Value = new ActionResult(ObjectId.ToString());

                    // Lets add program id.
                    var VersionId = Form.Items.Add("ProgramId", ComponentType.Value);

                    // Lets set program id.
                    VersionId.Value = new ActionResult(ProgramId.ToString());

                    // Lets define a section button.
                    var Delete = Form.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Submit);
                    // The form carries Confirm set to "true" plus the ObjectId and ProgramId as
                    // value items and posts to BaseUrl. Submitting it therefore repeats the delete
                    // request with Confirm present, which takes the first branch above. The
                    // SuccessEvent "Message" names the Message page added after the form.
                    Delete.Title = new AdvObjectPart(User.Title(Titles.Remove));

                    // Lets wire the action.
                    Delete.Action = new ActionResult("/delete/");

                    // Finally define when the delete button can be displayed.
                    Delete.AddAttribute(ItemAttribute.AvailableMode, Ultra_Type.Approve);

                    // Lets wire up a reaction when sucess.
                    Delete.AddAttribute(ItemAttribute.SuccessEvent, "Message");

                    // Lets define message area.
                    var Message = Structure.Items.Add("Message", ComponentType.Page);

                    // Lets render page.
                    return ElementCompiler.Compile(User, RunOption, Structure, RunOption.DrawOption, BaseDetail.GetList());
                }
            }
        }

    }
}
