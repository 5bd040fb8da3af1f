/*
 * Renders the admin list of one program's objects and handles deleting them, all under the
 * "/admin/program/setting/objects/" route. Objects reads the sub-action from the request and hands
 * "log" and "delete" to the private helpers. Any other sub-action builds the grid columns, queries
 * that program's rows whose Deleted flag is 0, and wraps the compiled grid in a page with a back
 * toolbar. Each row's delete button points back at this route's delete action, so DeleteObject
 * runs twice per deletion: first to ask for confirmation, then with Confirm set to do the work.
 */
using System;
using System.Linq;
using System.Web;

namespace EllaRio
{
    static class ProgramObject
    {
        #region Objects
        /// <summary>
        /// SelectProgram supplies the ProgramId that scopes the query and every URL built in the
        /// listing branch, so it must be non-null whenever that branch runs; the log and delete
        /// branches never touch it.
        /// </summary>
        public static ActionResult Objects(AdvUser User, RunOption RunOption, DetailList BaseDetail, Program SelectProgram)
        {
            // The sub-action is taken relative to the given base path; anything not matched by the
            // two cases below, including an empty value, falls through to the listing.
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail, "/admin/program/setting/objects/");

            switch (ActionType)
            {
                case "log": return LogObject(User, RunOption, BaseDetail);
                case "delete": return DeleteObject(User, RunOption, BaseDetail);
                default:

                    // Each Add call defines one grid column, and the finished set is attached to
                    // the grid only when the query returns rows.
                    using (AdvObjectItems Items = new AdvObjectItems())
                    {
                        AdvObjectItem Item;
                        Item = Items.Add("Row", ComponentType.Label);
                        // The Row column has no stored field; its value is the template expression
                        // given here rather than a value read from the query.
                        Item.Value = new ActionResult("[inc(_index)]");
                        Item.Title = new AdvObjectPart(User.Title(Titles.Row));
                        Item.ItemMinWidth = 50;
                        Item.ItemWidth = 35;

                        Item = Items.Add("ObjectCode", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Code));
                        Item.ItemMinWidth = 75;
                        Item.ItemWidth = 100;

                        Item = Items.Add("ObjectHash", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Hash));
                        Item.ItemMinWidth = 75;
                        Item.ItemWidth = 100;

                        Item = Items.Add("ObjectName", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Name));
                        Item.ItemMinWidth = 100;
                        Item.ItemWidth = 100;

                        Item = Items.Add("ObjectTitle", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Title));
                        Item.ItemMinWidth = 100;
                        Item.ItemWidth = 100;

                        Item = Items.Add("ObjectType", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Type));
                        Item.ItemMinWidth = 100;
                        Item.ItemWidth = 100;

                        Item = Items.Add("ObjectStructure", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Type));
                        Item.ItemMinWidth = 100;
                        Item.ItemWidth = 100;

                        Item = Items.Add("UpdateDate", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Update));
                        Item.ItemMinWidth = 100;
                        Item.ItemWidth = 100;

                        // Only administrators get the delete column, so other users see one column
                        // fewer and no delete button in any row.
                        if (User.IsAdministrator)
                        {
                            Item = Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
                            Item.ItemWidth = 35;
                            // ProgramId is concatenated straight into the URL, while [ObjectId]
                            // stays a literal per-row placeholder inside it.
                            Item.Action = User.CreateUrl(RunOption, "/admin/program/setting/objects/delete/?ProgramId=" + SelectProgram.ProgramId + "&ObjectId=[ObjectId]");
                            Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                            Item.Image = new AdvObjectImage("Delete.png");
                            Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                        }

                        Item = Items.Add("Update", ComponentType.Button, HtmlButtonType.Ultra);
                        Item.ItemWidth = 35;
                        Item.Action = User.CreateUrl(RunOption, "/admin/program/setting/objects/update/?ProgramId=" + SelectProgram.ProgramId + "&ObjectId=[ObjectId]");
                        Item.Title = new AdvObjectPart(User.Title(Titles.Update));
                        Item.Image = new AdvObjectImage("Update.png");
                        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                        // Result collects either the compiled grid or the error note, and it
                        // becomes the page body passed to ShowPage.
                        using (ActionResult Result = new ActionResult(ResultType.Success))
                        {
                            using (AdvObjectItem View = new AdvObjectItem("Grid", ComponentType.Grid))
                            {
                                using (SqlOption Option = new SqlOption())
                                {
                                    // Only rows of the selected program whose Deleted column is 0
                                    // are returned; rows with any other Deleted value are left out
                                    // of the grid.
                                    View.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select * From ObjectsInfo where (ProgramId=" + SelectProgram.ProgramId + ")and(Deleted=0)");
                                    // The finally block disposes the query data once the page is
                                    // built, and also when compiling or ShowPage throws; the null
                                    // check lets it run even if the query produced no data object.
                                    try
                                    {
                                        // When rows exist, the grid gets a footer and a paging
                                        // count of Application.MaxRowCount. Otherwise an error
                                        // note takes its place, but the page and its toolbar are
                                        // still returned.
                                        if (!View.Data.Empty())
                                        {
                                            View.AddAttribute(ItemAttribute.IsShowFooter, true);
                                            View.AddAttribute(ItemAttribute.PagingCount, Application.MaxRowCount);
                                            View.Items = Items;
                                            Result.Append(ElementCompiler.Compile(User, RunOption, View, RunOption.DrawOption, BaseDetail));
                                        }
                                        else
                                        {
                                            Result.Append(UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Objects), User.Message(Messages.ErrorFindObject), "", "", ""));
                                        }

                                        using (AdvObjectItem LinkView = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                                        {
                                            LinkView.Items = new AdvObjectItems();
                                            Item = LinkView.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                                            // Back returns to the screen the user came from. A
                                            // Source of "detail", compared case-insensitively,
                                            // goes to the detail page; any other or missing Source
                                            // goes to the advance page.
                                            if (System.String.Equals(BaseDetail.Get("Source"), "detail", System.StringComparison.OrdinalIgnoreCase))
                                            {
                                                Item.Action = User.CreateUrl(RunOption, "/admin/program/setting/detail/?ProgramId=" + SelectProgram.ProgramId);
                                            }
                                            else
                                            {
                                                Item.Action = User.CreateUrl(RunOption, "/admin/program/setting/advance/?programid=" + SelectProgram.ProgramId);
                                            }

                                            Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                                            Item.Image = new AdvObjectImage("Back.png");

                                            // The return sits inside the using blocks, so
                                            // LinkView, View, Option, Result and Items are
                                            // disposed only after ShowPage has returned; ShowPage
                                            // must be finished with them by then.
                                            return UltraPage.ShowPage(User, RunOption, Application.DefaultAdminUrl + "program/setting/view/", "Setting", Result, "User", "", "", LinkView, BaseDetail);
                                        }
                                    }
                                    finally
                                    {
                                        if (View.Data != null) View.Data.Dispose();
                                    }
                                }
                            }
                        }
                    }
            }
        }

        static ActionResult LogObject(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            return new ActionResult(ResultType.Success);
        }

        /// <summary>
        /// Runs as a two-step delete keyed on Confirm. Without Confirm it returns a confirmation
        /// prompt whose URL repeats the request with Confirm=True. With Confirm, a value
        /// CheckBoolean accepts deletes the object, and any other value reports a cancellation.
        /// </summary>
        static ActionResult DeleteObject(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            // ProgramId is escaped once and reused in both the reload URL and the confirm URL; a
            // missing ProgramId entry makes ToString throw before any branch runs.
            string ProgramId = Uri.EscapeDataString(BaseDetail["ProgramId"].ToString());
            if (BaseDetail["Confirm"] != null)
            {
                if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
                {
                    int ObjectId;
                    // A non-numeric ObjectId gets the same error notice as a failed delete,
                    // without opening any object.
                    if (int.TryParse(BaseDetail["ObjectId"].ToString(), out ObjectId))
                    {
                        // The opened object stays alive for DeleteObject and is disposed when this
                        // block exits, on both the success and the error path.
                        using (AdvObject obj = AdvObjectControl.Open(User, RunOption, ObjectId))
                        {
                            SqlResult Result = AdvObjectControl.DeleteObject(User, RunOption, obj);
                            if (Result.ResultType == ResultType.Success)
                            {
                                // On success the notice is followed by a script that shows the
                                // objects list for the same ProgramId, so the grid is rebuilt from
                                // the query above.
                                return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessDelete), "").Append(JavaScript.ShowPage("/admin/program/setting/objects/?ProgramId=" + ProgramId, ""));
                            }
                            else
                            {
                                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInDelete), "");
                            }
                        }
                    }
                    else
                    {
                        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInDelete), "");
                    }
                }
                else
                {
                    return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Result), User.Message(Messages.CancelDelete), "");
                }
            }
            else
            {
                // ObjectId is escaped here just as ProgramId was above, and Confirm=True in this
                // URL makes the repeated request take the confirmed branch.
                return JavaScript.ShowConfirm("/admin/program/setting/objects/delete/?Confirm=True&&ProgramId=" + ProgramId + "&ObjectId=" + Uri.EscapeDataString(BaseDetail["ObjectId"].ToString()));
            }
        }
        #endregion
    }
}
