/*
 * Serves the user's note page through a single entry point that reads the action from the request
 * and then deletes a note, saves a new one, or draws the page. The drawn page holds an entry form.
 * When the user has notes on the requested page, it also holds a paged grid of them, and each
 * row's buttons open edit and delete dialogs. Save and delete answer with script that shows a
 * notice and redraws the list, so they skip the page frame that the draw path wraps around its
 * content.
 */
using System;

public static class AccountNote
{

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult PageContent;
        // The action is read relative to /user/note/. A null result falls to the default case
        // through the ?? below, so a plain visit draws the page.
        var ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/user/note/");
        switch (ActionType ?? "")
        {
            // This case and the save case return their script result directly and never reach the
            // toolbar and page frame built after the switch.
            case "delete":
                {
                    return DeleteNote(User, RunOption, BaseDetail);
                }

            case "save":
                {
                    return SaveNote(User, RunOption, BaseDetail);
                }

            default:
                {
                    PageContent = new ActionResult(ResultType.OK);
                    // A new note's name and text, sent to the save below.
                    using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
                    {
                        Form.Items = new AdvObjectItems();
                        Form.Action = new ActionResult("/user/note/");
                        Form.Items.Add("NoteName", ComponentType.Text).Title = new AdvObjectPart(User.Title(Titles.Name));
                        Form.Items.Add("NoteText", ComponentType.Text).Title = new AdvObjectPart(User.Title(Titles.Text));
                        var Save = Form.Items.Add("Save", ComponentType.HtmlButton, HtmlButtonType.Submit);
                        Save.Title = new AdvObjectPart(User.Title(Titles.Save));
                        Save.Action = new ActionResult("/save/");
                        PageContent.Append(ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList()));
                    }
                    // The columns built here are handed to the grid as its Items, and the
                    // collection is disposed when this block ends, after the grid has been
                    // compiled.
                    using (var withBlock = new AdvObjectItems())
                    {
                        {
                            var withBlock1 = withBlock.Add("Row", ComponentType.Label);
                            withBlock1.Title = new AdvObjectPart(User.Title(Titles.Row));
                            withBlock1.Value = new ActionResult("[inc(_Index)]");
                            withBlock1.Class.Append("sp-center");
                            withBlock1.ItemWidth = 35;
                        }

                        {
                            var withBlock2 = withBlock.Add("NoteName", ComponentType.Label);
                            withBlock2.Title = new AdvObjectPart(User.Title(Titles.Name));
                            withBlock2.ItemMinWidth = 100;
                            withBlock2.ItemWidth = 150;
                        }

                        {
                            var withBlock3 = withBlock.Add("NoteDate", ComponentType.Label);
                            withBlock3.Title = new AdvObjectPart(User.Title(Titles.Date));
                            withBlock3.ItemMinWidth = 75;
                            withBlock3.ItemWidth = 100;
                        }

                        {
                            var withBlock4 = withBlock.Add("NoteText", ComponentType.Label);
                            withBlock4.Title = new AdvObjectPart(User.Title(Titles.Text));
                            withBlock4.ItemMinWidth = 75;
                            withBlock4.ItemWidth = 100;
                        }

                        {
                            var withBlock5 = withBlock.Add("Edit", ComponentType.Button, HtmlButtonType.Ultra);
                            withBlock5.Title = new AdvObjectPart(User.Title(Titles.Edit));
                            // "[UserNoteId]" is filled from each grid row, so every row's button
                            // carries its own note's id.
                            withBlock5.Action = new ActionResult("/user/note/edit/?UserNoteId=[UserNoteId]");
                            withBlock5.Image = User.CreateIcon(RunOption, "/object/Edit.png");
                            withBlock5.Title = new AdvObjectPart(User.Title(Titles.Edit));
                            // Edit opens in a dialog sized by the two 0.5 attributes, and
                            // SetAccess ties the button to the user's CanEdit role.
                            withBlock5.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                            withBlock5.AddAttribute(ItemAttribute.Ultra_Width, "0.5");
                            withBlock5.AddAttribute(ItemAttribute.Ultra_Height, "0.5");
                            withBlock5.ItemMinWidth = 35;
                            withBlock5.ItemWidth = 35;
                            withBlock5.SetAccess(User, RunOption, AccessRole.CanEdit);
                        }

                        {
                            var withBlock6 = withBlock.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
                            withBlock6.Title = new AdvObjectPart(User.Title(Titles.Delete));
                            // Delete mirrors Edit, with the same dialog sizing, but is gated on
                            // the CanDelete role.
                            withBlock6.Action = new ActionResult("/user/note/delete/?UserNoteId=[UserNoteId]");
                            withBlock6.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                            withBlock6.Title = new AdvObjectPart(User.Title(Titles.Delete));
                            withBlock6.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                            withBlock6.AddAttribute(ItemAttribute.Ultra_Width, "0.5");
                            withBlock6.AddAttribute(ItemAttribute.Ultra_Height, "0.5");
                            withBlock6.ItemMinWidth = 35;
                            withBlock6.ItemWidth = 35;
                            withBlock6.SetAccess(User, RunOption, AccessRole.CanDelete);
                        }

                        // PageIndex comes from the request and is used twice: to load only that
                        // page of notes for the user's id, and to tell the grid where its rows
                        // start.
                        var PageIndex = Code.GetPageIndex(BaseDetail.GetList());
                        using (AdvData Notes = UserNoteHandler.Loads(User, RunOption, (int)User.UserId, PageIndex))
                        {
                            {
                                // With no notes on this page the grid is not built and a notice
                                // takes its place.
                                if (!Notes.Empty())
                                {
                                    using (AdvObjectItem grid = new AdvObjectItem("Grid", ComponentType.Grid))
                                    {
                                        {
                                            var withBlock7 = grid;
                                            withBlock7.AddAttribute(ItemAttribute.IsShowFooter, true);
                                            // Paging requests go back to /user/note/, the same
                                            // draw path.
                                            withBlock7.AddEvent(ItemEvent.OnPaging, "/user/note/");
                                            withBlock7.AddAttribute(ItemAttribute.PagingCount, Application.MaxRowCount);
                                            // _RowStart offsets the grid by the rows of earlier
                                            // pages: with MaxRowCount 20 and PageIndex 3 it is 20
                                            // * 2 = 40. A PageIndex of 1 or lower sets no offset.
                                            if (PageIndex > 1)
                                                withBlock7.AddAttribute(ItemAttribute._RowStart, Application.MaxRowCount * (PageIndex - 1));
                                            // A click on a row opens the quick view for that row's
                                            // note id.
                                            withBlock7.AddEvent(ItemEvent.OnClick, "/user/note/quick/?UserNoteId=[UserNoteId]");
                                            withBlock7.Items = withBlock;
                                            withBlock7.ItemName = "User";
                                            withBlock7.Data = Notes;
                                        }

                                        PageContent.Append(ElementCompiler.Compile(User, RunOption, grid, RunOption.DrawOption, BaseDetail.GetList()));
                                    }
                                }
                                else
                                {
                                    // Result5001 and the user-not-found message are what an empty
                                    // note list shows.
                                    PageContent.Append(UltraPage.ShowNote(User, RunOption, ResultType.Result5001, User.Title(Titles.Users), User.Message(Messages.ErrorFindUser), "", "", ""));
                                }
                            }
                        }
                    }
                    break;
                }
        }
        // Only the default case reaches this point. ThemesType is switched to AdminThemes just
        // before ShowPage is called, but the form and grid above were already compiled under the
        // theme in effect on entry.
        using (AdvObjectItem toolbar = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            toolbar.Items = new AdvObjectItems();
            {
                var withBlock8 = toolbar.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                withBlock8.Action = new ActionResult("/user/profile/");
                withBlock8.Title = new AdvObjectPart(User.Title(Titles.Back));
                withBlock8.Image = User.CreateIcon(RunOption, "/object/back.png");
            }
            RunOption.ThemesType = ThemesType.AdminThemes;
            return UltraPage.ShowPage(User, RunOption, "/user/note/", User.Title(Titles.UserProfile), PageContent, "ManageUser", "", "", "", toolbar, BaseDetail);
        }
    }

    /// <summary>
    /// A note of the signed-in user, written to UserNotes as the sticky note and the clipboard write theirs.
    /// </summary>
    public static ActionResult SaveNote(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Each field is read with ?., so a field missing from the request passes as null. The note
        // is always stored with type StickyNote, with the User passed in.
        SqlResult Result = UserNoteHandler.SaveNote(User, RunOption, UserNoteType.StickyNote, BaseDetail["NoteCategory"]?.ToString(), BaseDetail["NoteName"]?.ToString(), BaseDetail["NoteText"]?.ToString(), BaseDetail["NoteTag"]?.ToString());
        // Success shows a notice and then reloads /user/note/ so the new note appears in the grid.
        // Any other result is turned into an error notice built from Result.
        if (Result.ResultType == ResultType.Success)
            return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Success), User.Message(Messages.SuccessSave)).Append(JavaScript.ShowPage("/user/note/", ""));
        return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Save, Result);
    }

    /// <summary>
    /// Deletes the note named by UserNoteId, as the sticky note and the clipboard delete theirs.
    /// </summary>
    public static ActionResult DeleteNote(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The id is passed as the raw request string, or as null when it is absent.
        SqlResult Result = UserHandler.DeleteNote(User, RunOption, BaseDetail["UserNoteId"]?.ToString());
        // On success the script shows a notice, closes the dialog, and reloads the note list into
        // the divMain element.
        if (Result.ResultType == ResultType.Success)
            return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Success), User.Message(Messages.SuccessDelete)).Append(JavaScript.CloseDialog("-1")).Append(JavaScript.ShowPage("/user/note/", "divMain"));
        return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Delete, Result);
    }
}
