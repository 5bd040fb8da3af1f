/*
 * Serves the admin pages for one account's notes, following the same flow as the message pages.
 * Draw checks the UserId parameter, resolves the action from the request against BaseUrl, and
 * dispatches to the matching handler. ListNote and ShowNote query UserNotes, limited to the given
 * UserId and to rows not flagged deleted, then build an AdvObjectItem tree and return what
 * ElementCompiler.Compile makes of it. With no action named, Draw wraps the list in a full page
 * with Back and Insert links. A missing or non-numeric id ends in a 404 note.
 */
using System;
using System.Web;

#region  Platform
#endregion

#region  Application
using Portal;
#endregion
/// <summary>
/// UserNote operation methods
/// </summary>
static class ManageUserNote
{
    /// <summary>
    /// Route prefix for the note pages. GetActionType reads the action relative to it, and the
    /// filter action, the search event and the row buttons in ListNote build their URLs on it.
    /// </summary>
    static string BaseUrl = @"/admin/user/note/";

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        int UserId;
        // UserId must be present and parse as an int. "7" gives 7, while an empty value, "seven"
        // or a number past int range fails TryParse and returns the 404 note without dispatching
        // any action.
        if (!BaseDetail.IsNullOrEmpty(@"UserId") && int.TryParse(BaseDetail[@"UserId"].ToString(), out UserId))
        {

            // "search" and "show" both lead to the bare list, and "view" leads to the single-note
            // page. Any other non-empty value gets the unknown-message text.
            string sActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            switch (sActionType)
            {
                case @"search":
                case @"show":
                    return ListNote(User, RunOption, BaseDetail, UserId);
                case @"view":
                    return ShowNote(User, RunOption, BaseDetail, UserId);
                case @"insert":
                    return InsertNote(User, RunOption, BaseDetail, UserId);
                case @"edit":
                    return EditNote(User, RunOption, BaseDetail, UserId);
                case @"delete":
                    return DeleteNote(User, RunOption, BaseDetail, UserId);
                case @"save":
                    return SaveNote(User, RunOption, BaseDetail, UserId);
                // default is written above case "", but labels match by value, not by position, so
                // an empty action type still builds the full page below.
                default:
                    return new ActionResult(User.Message(Messages.UnknownMessage));
                case @"":

                    // With no action named, the full page gets Back and Insert links that carry
                    // the UserId. For example, 7 gives /admin/User/summary/?UserId=7 for Back and
                    // /admin/User/note/insert/?UserId=7 for Insert.
                    using (AdvObjectItem ChildAction = new AdvObjectItem(@"PageLinks", ComponentType.Container))
                    {
                        ChildAction.Items = new AdvObjectItems();

                        AdvObjectItem ButtonBack = ChildAction.Items.Add(@"Back", ComponentType.Button);
                        ButtonBack.Action = User.CreateUrl(RunOption, @"/admin/User/summary/?UserId=" + UserId.ToString());
                        ButtonBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                        ButtonBack.Image = User.CreateIcon(RunOption, @"/object/back.png");


                        AdvObjectItem ButtonNew = ChildAction.Items.Add(@"Insert", ComponentType.Button);
                        ButtonNew.Action = User.CreateUrl(RunOption, @"/admin/User/note/insert/?UserId=" + UserId.ToString());
                        ButtonNew.Title = new AdvObjectPart(User.Title(Titles.Insert));
                        ButtonNew.Image = new AdvObjectImage(@"Insert.png");

                        // ShowPage runs before the using block ends, so ChildAction is still
                        // undisposed while the page is assembled. ListNote is evaluated first, and
                        // its compiled result becomes the page content.
                        return UltraPage.ShowPage(User, RunOption, @"/admin/user/Note/", User.Title(Titles.UserMessages), ListNote(User, RunOption, BaseDetail, UserId), @"Restrict", @"", @"", @"", ChildAction, BaseDetail);

                    }
            }
        }
        else
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Status404NotFound, Titles.UserMessageTitle, Messages.InformationNotCorrect, new System.Enum[] { Suggestions.SelectAnotherAccount });
        }
    }

    /// <summary>
    /// List user notes
    /// </summary>
    /// <param name="User">Current user</param>
    /// <param name="RunOption">Processing behavior parameters</param>
    /// <param name="BaseDetail">User selected parameters</param>
    /// <param name="UserId">User identification</param>
    /// <returns>Result is action to draw the object, or error message</returns>
    public static ActionResult ListNote(AdvUser User, RunOption RunOption, Parameters BaseDetail, int UserId)
    {
        // The paging window starts at 0 and uses Application.MaxRowCount, the same value the grid
        // gets as SearchMax. Paging and Sql are disposed once the list result has been returned.
        using (var Paging = new SqlPaging(0, Application.MaxRowCount))
        using (var Sql = new AdvSql(SqlSource.Platform, "UserNotes"))
        {
            // Page is the root of the element tree. It holds a Filter form that posts to BaseUrl,
            // then a Body that holds either the grid or an empty-state element.
            using (var Page = new AdvObjectItem(@"Page", ComponentType.Modul))
            {
                Page.Items = new AdvObjectItems();

                #region  Filter
                AdvObjectItem Filter = Page.Items.Add(@"Filter", OrganismType.Filter);
                Filter.Items = new AdvObjectItems();
                Filter.Action = User.CreateUrl(RunOption, BaseUrl);

                AdvObjectItem NoteType = Filter.Items.Add(@"NoteType", ComponentType.InputField);
                NoteType.Title = new AdvObjectPart(User.Title(Titles.MessageType));

                AdvObjectItem NoteName = Filter.Items.Add(@"NoteName", ComponentType.TextField);
                NoteName.Title = new AdvObjectPart(User.Title(Titles.MessageName));

                #endregion
                #region  Body
                AdvObjectItem Body = Page.Items.Add(@"Body", ComponentType.Modul);
                Body.Items = new AdvObjectItems();



                // The rows are the chosen account's, narrowed by the NoteType and NoteName filters
                // when they are filled in.
                Sql.Append("UserId", UserId, FieldType.Number, "=");
                // NoteType is compared as text and is not parsed. Any non-empty value, numeric or
                // not, narrows the list by exact match.
                if (!BaseDetail.IsNullOrEmpty(@"NoteType")) Sql.Append("NoteType", BaseDetail[@"NoteType"].ToString(), FieldType.NVarChar, "=");
                // NoteName is matched as a substring by wrapping it in %. "ann" becomes "%ann%"
                // and matches any name containing ann, and a % or _ typed into the filter also
                // acts as a LIKE wildcard.
                if (!BaseDetail.IsNullOrEmpty(@"NoteName")) Sql.Append("NoteName", "%" + BaseDetail[@"NoteName"].ToString() + "%", FieldType.NVarChar, "like");
                // Rows whose deleted flag is true are left out. The ordering then puts the highest
                // UserNoteId first.
                Sql.Append("deleted", false, FieldType.TrueFalse);
                Sql.OrderBy = "UserNoteId desc";
                // Data stays open for the rest of this block because the grid holds it through
                // Grid.Data. Compile has to run before this using ends.
                using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Paging, Sql.Create()))
                {
                    // An empty result skips the grid, its columns and its row buttons, and adds an
                    // empty-state element to Body instead.
                    if (!Data.Empty())
                    {
                        #region  Table
                        AdvObjectItem Grid = Body.Items.Add(@"Grid", ComponentType.Table);
                        Grid.Items = new AdvObjectItems();
                        Grid.Data = Data;
                        // Both events lead under /admin/user/note/, once through BaseUrl and once
                        // spelled out. The bracketed tokens name row columns, so each row's UserId
                        // and UserNoteId fill its own URL.
                        Grid.AddEvent(ItemEvent.OnSearch, BaseUrl + @"/search/?userId=[userId]");
                        Grid.AddAttribute(ItemAttribute.SearchMax, Application.MaxRowCount);
                        Grid.AddEvent(ItemEvent.OnEdit, @"/admin/user/note/quick/?userId=[userId]&UserNoteId=[UserNoteId]");

                        AdvObjectItem Row = Grid.Items.Add(@"Row", ComponentType.None);
                        Row.Title = new AdvObjectPart(User.Title(Titles.Row));
                        // The Row column shows a running index. The [inc(_Index)] expression is
                        // passed to the compiler as text.
                        Row.Value = new ActionResult(@"[inc(_Index)]");

                        // Each column item is named after a UserNotes column, so each cell draws
                        // that field of the row. NoteDate uses the Date component.
                        AdvObjectItem oNoteType = Grid.Items.Add(@"NoteType", ComponentType.None);
                        oNoteType.Title = new AdvObjectPart(User.Title(Titles.MessageType));

                        AdvObjectItem oNoteName = Grid.Items.Add(@"NoteName", ComponentType.None);
                        oNoteName.Title = new AdvObjectPart(User.Title(Titles.MessageName));

                        AdvObjectItem oNoteDate = Grid.Items.Add(@"NoteDate", ComponentType.Date);
                        oNoteDate.Title = new AdvObjectPart(User.Title(Titles.Date));

                        AdvObjectItem oNoteCategory = Grid.Items.Add(@"NoteCategory", ComponentType.None);
                        oNoteCategory.Title = new AdvObjectPart(User.Title(Titles.Show));

                        AdvObjectItem oNoteTag = Grid.Items.Add(@"NoteTag", ComponentType.None);
                        oNoteTag.Title = new AdvObjectPart(User.Title(Titles.Tags));

                        #region  Actions


                        // Each row button opens its target in a layer (OpenLayer). Its URL joins
                        // BaseUrl with a path carrying the row's UserId and UserNoteId tokens.
                        AdvObjectItem ActionShow = Grid.Items.Add(@"Show", ComponentType.Button, HtmlButtonType.Button);
                        ActionShow.Title = new AdvObjectPart(User.Title(Titles.Display));
                        ActionShow.Action = User.CreateUrl(RunOption, BaseUrl, @"/view/?UserId=[UserId]&UserNoteId=[UserNoteId]");
                        ActionShow.AddAttribute(ItemAttribute.SearchType, Ultra_Type.OpenLayer);

                        AdvObjectItem ActionEdit = Grid.Items.Add(@"Edit", ComponentType.Button, HtmlButtonType.Button);
                        ActionEdit.Title = new AdvObjectPart(User.Title(Titles.Edit));
                        ActionEdit.Action = User.CreateUrl(RunOption, BaseUrl, @"/Edit/?UserId=[UserId]&UserNoteId=[UserNoteId]");
                        ActionEdit.AddAttribute(ItemAttribute.SearchType, Ultra_Type.OpenLayer);
                        // SetAccess ties the Edit button to AccessRole.Edit for the current user
                        // and run options.
                        ActionEdit.SetAccess(User, RunOption, AccessRole.Edit);

                        AdvObjectItem ActionDelete = Grid.Items.Add(@"Delete", ComponentType.Button, HtmlButtonType.Button);
                        ActionDelete.Title = new AdvObjectPart(User.Title(Titles.Delete));
                        ActionDelete.Action = User.CreateUrl(RunOption, BaseUrl, @"/Delete/?UserId=[UserId]&UserNoteId=[UserNoteId]");
                        ActionDelete.AddAttribute(ItemAttribute.SearchType, Ultra_Type.OpenLayer);

                        #endregion
                    }
                    else
                    {
                        AdvObjectItem EmptyState = Body.Items.Add(@"EmptyState", SystemElementType.StateEmpty);
                        EmptyState.Title = new AdvObjectPart(User.Title(Titles.UserMessageTitle));
                    }
                    #endregion
                    #endregion

                    return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
                }
            }
        }
    }

    /// <summary>
    /// Show user note
    /// </summary>
    /// <param name="User">Current user</param>
    /// <param name="RunOption">Processing behavior parameters</param>
    /// <param name="BaseDetail">User selected parameters</param>
    /// <param name="UserId">User identification</param>
    /// <returns>Result is action to draw the object, or error message</returns>
    public static ActionResult ShowNote(AdvUser User, RunOption RunOption, Parameters BaseDetail, int UserId)
    {
        int UserNoteId;
        // The note id must parse as an int. A missing or malformed id gives InformationNotCorrect,
        // while an id that parses but matches no row gives ResultNotFound below.
        if (!BaseDetail.IsNullOrEmpty(@"UserNoteId") && int.TryParse(BaseDetail[@"UserNoteId"].ToString(), out UserNoteId))
        {
            // Sql is declared with using var and is disposed when the enclosing if block ends,
            // after either return has been built.
            using var Sql = new AdvSql(SqlSource.Platform, "UserNotes");
            // Only one row is wanted. Filtering on both UserId and UserNoteId means an id owned by
            // another account, or a deleted note, finds nothing.
            Sql.Output = "top 1 *";
            Sql.Append("UserId", UserId, FieldType.Number, "=");
            Sql.Append("UserNoteId", UserNoteId, FieldType.Number, "=");
            Sql.Append("deleted", false, FieldType.TrueFalse);
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create()))
            {
                // Read returns false when nothing matched, and control falls through to the
                // ResultNotFound note.
                if (Data.Read())
                {
                    #region Draw
                    // The Macro page has one plain field per shown column. A column that reads
                    // null leaves its field without a Value, instead of calling ToString on null.
                    using (AdvObjectItem Page = new AdvObjectItem(@"Page", ComponentType.Macro))
                    {
                        Page.Items = new AdvObjectItems();

                        AdvObjectItem NoteType = Page.Items.Add(@"NoteType");
                        NoteType.Title = new AdvObjectPart(User.Title(Titles.MessageType));
                        if (Data["NoteType"] != null) NoteType.Value = new ActionResult(Data["NoteType"].ToString());

                        AdvObjectItem NoteName = Page.Items.Add(@"NoteName");
                        NoteName.Title = new AdvObjectPart(User.Title(Titles.MessageName));
                        if (Data["NoteName"] != null) NoteName.Value = new ActionResult(Data["NoteName"].ToString());


                        AdvObjectItem NoteDate = Page.Items.Add(@"NoteDate");
                        NoteDate.Title = new AdvObjectPart(User.Title(Titles.Date));
                        if (Data["NoteDate"] != null) NoteDate.Value = new ActionResult(Data["NoteDate"].ToString());

                        AdvObjectItem NoteText = Page.Items.Add(@"NoteText");
                        NoteText.Title = new AdvObjectPart(User.Title(Titles.Text));
                        if (Data["NoteText"] != null) NoteText.Value = new ActionResult(Data["NoteText"].ToString());

                        AdvObjectItem NoteCategory = Page.Items.Add(@"NoteCategory");
                        NoteCategory.Title = new AdvObjectPart(User.Title(Titles.Show));
                        if (Data["NoteCategory"] != null) NoteCategory.Value = new ActionResult(Data["NoteCategory"].ToString());

                        AdvObjectItem NoteTag = Page.Items.Add(@"NoteTag");
                        NoteTag.Title = new AdvObjectPart(User.Title(Titles.Tags));
                        if (Data["NoteTag"] != null) NoteTag.Value = new ActionResult(Data["NoteTag"].ToString());


                        return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
                    }
                    #endregion
                }
                return UltraPage.ShowNote(User, RunOption, ResultType.Status404NotFound, Titles.UserMessageTitle, Messages.ResultNotFound, new System.Enum[] { Suggestions.Correct });
            }
        }
        else
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Status404NotFound, Titles.UserMessageTitle, Messages.InformationNotCorrect, new System.Enum[] { Suggestions.Correct });
        }
    }

    public static ActionResult InsertNote(AdvUser User, RunOption RunOption, Parameters BaseDetail, int UserId)
    {
        return new ActionResult(ResultType.Status200Ok);
    }

    public static ActionResult EditNote(AdvUser User, RunOption RunOption, Parameters BaseDetail, int UserId)
    {
        return new ActionResult(ResultType.Status200Ok);
    }

    public static ActionResult DeleteNote(AdvUser User, RunOption RunOption, Parameters BaseDetail, int UserId)
    {
        return new ActionResult(ResultType.Status200Ok);
    }

    public static ActionResult SaveNote(AdvUser User, RunOption RunOption, Parameters BaseDetail, int UserId)
    {
        return new ActionResult(ResultType.Status200Ok);
    }
}
