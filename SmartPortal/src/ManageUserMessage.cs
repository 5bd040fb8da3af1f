/*
 * Serves the admin pages for one account's messages. Draw reads the UserId parameter, asks
 * Code.GetActionType which action the request names relative to BaseUrl, and hands the request to
 * the handler for that action. ListMessage and ShowMessage query the UserMessages table through
 * AdvSql, build a tree of AdvObjectItem elements from the rows, and return what
 * ElementCompiler.Compile makes of that tree. When no action is named, Draw wraps the compiled
 * list in a full page that adds Back and Insert links. Both queries are limited to the given
 * UserId and to rows whose deleted flag is false, and a missing or non-numeric id ends in a 404
 * note instead.
 */
using System;
using System.Web;

#region  Platform
#endregion

#region  Application
using Portal;
#endregion

/// <summary>
/// UserMessage operation methods
/// </summary>
static class ManageUserMessage
{
    /// <summary>
    /// Route prefix for the message pages. Code.GetActionType reads the action relative to it, and
    /// the filter action, the grid events and the row buttons in ListMessage all build their URLs
    /// on it.
    /// </summary>
    static string BaseUrl = @"/admin/user/message/";

    /// <summary>
    /// UserId must be present and parse as an int. "42" gives 42, while an empty value, "abc" or
    /// "99999999999" (beyond int range) fails TryParse, so no action is dispatched and the caller
    /// gets a 404 note suggesting another account.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        int UserId;
        if (!BaseDetail.IsNullOrEmpty(@"UserId") && int.TryParse(BaseDetail[@"UserId"].ToString(), out UserId))
        {

            // The action type comes from the request's parameter list read against BaseUrl. Both
            // "search" and "show" lead to the bare list, and "view" leads to the single-message
            // page.
            string sActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            switch (sActionType)
            {
                case @"search":
                case @"show":
                    return ListMessage(User, RunOption, BaseDetail, UserId);
                case @"view":
                    return ShowMessage(User, RunOption, BaseDetail, UserId);
                case @"insert":
                    return InsertMessage(User, RunOption, BaseDetail, UserId);
                case @"edit":
                    return EditMessage(User, RunOption, BaseDetail, UserId);
                case @"delete":
                    return DeleteMessage(User, RunOption, BaseDetail, UserId);
                case @"save":
                    return SaveMessage(User, RunOption, BaseDetail, UserId);
                // default is written above case "", but C# matches labels by value, not by
                // position. An empty action type still reaches the page branch, and only
                // unrecognised values get the unknown-message text.
                default:
                    return new ActionResult(User.Message(Messages.UnknownMessage));
                case @"":

                    // With no action named, the full page is built. ChildAction holds the Back and
                    // Insert links, and both carry the current UserId in their query string. For
                    // example, UserId 42 gives /admin/User/?UserId=42 for Back and
                    // /admin/User/Message/insert/?UserId=42 for Insert.
                    using (AdvObjectItem ChildAction = new AdvObjectItem(@"PageLinks", ComponentType.Container))
                    {
                        ChildAction.Items = new AdvObjectItems();

                        AdvObjectItem ButtonBack = ChildAction.Items.Add(@"Back", ComponentType.Button);
                        ButtonBack.Action = User.CreateUrl(RunOption, @"/admin/User/?UserId=" + UserId.ToString());
                        ButtonBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                        ButtonBack.Image = User.CreateIcon(RunOption, @"/object/back.png");


                        AdvObjectItem ButtonNew = ChildAction.Items.Add(@"Insert", ComponentType.Button);
                        ButtonNew.Action = User.CreateUrl(RunOption, @"/admin/User/Message/insert/?UserId=" + UserId.ToString());
                        ButtonNew.Title = new AdvObjectPart(User.Title(Titles.Insert));
                        ButtonNew.Image = new AdvObjectImage(@"Insert.png");

                        // ShowPage is called before the using block ends, so ChildAction is not
                        // yet disposed while the page uses it. ListMessage is evaluated first, and
                        // its compiled result is passed in as the page content.
                        return UltraPage.ShowPage(User, RunOption, @"/admin/user/Restrict/", User.Title(Titles.UserMessages), ListMessage(User, RunOption, BaseDetail, UserId), @"Restrict", @"", @"", @"", ChildAction, BaseDetail);

                    }
            }
        }
        else
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Status404NotFound, Titles.User, Messages.InformationNotCorrect, new System.Enum[] { Suggestions.SelectAnotherAccount });
        }
    }

    /// <summary>
    /// List user messages
    /// </summary>
    /// <param name="User">Current user</param>
    /// <param name="RunOption">Processing behavior parameters</param>
    /// <param name="BaseDetail">User selected parameters</param>
    /// <param name="UserId">User identification</param>
    /// <returns>Result is action to draw the object, or error message</returns>
    public static ActionResult ListMessage(AdvUser User, RunOption RunOption, Parameters BaseDetail, int UserId)
    {
        // The paging window starts at 0 and uses Application.MaxRowCount, the same value the grid
        // later receives as its SearchMax attribute. Both Paging and Sql are disposed when the
        // list result has been returned.
        using (var Paging = new SqlPaging(0, Application.MaxRowCount))
        using (var Sql = new AdvSql(SqlSource.Platform, "UserMessages"))
        {
            // Page is the root of the element tree. It holds a Filter form that posts back to
            // BaseUrl, then a Body that receives either the grid or an empty-state element,
            // depending on the query result.
            using (var Page = new AdvObjectItem(@"Page", ComponentType.Modul))
            {
                Page.Items = new AdvObjectItems();

                #region  Filter
                AdvObjectItem Filter = Page.Items.Add(@"Filter", OrganismType.Filter);
                Filter.Items = new AdvObjectItems();
                Filter.Action = User.CreateUrl(RunOption, BaseUrl);

                AdvObjectItem MessageType = Filter.Items.Add(@"MessageType", ComponentType.InputField);
                MessageType.Title = new AdvObjectPart(User.Title(Titles.MessageType));

                AdvObjectItem MessageName = Filter.Items.Add(@"MessageName", ComponentType.TextField);
                MessageName.Title = new AdvObjectPart(User.Title(Titles.MessageName));

                #endregion
                #region  Body
                AdvObjectItem Body = Page.Items.Add(@"Body", ComponentType.Modul);
                Body.Items = new AdvObjectItems();

                // The rows are the selected account's, narrowed by the MessageType filter when it
                // holds a number; UserMessages has no MessageName column to filter on.
                Sql.Append("UserId", UserId, FieldType.Number, "=");
                // A MessageType that fails to parse is ignored rather than rejected. "3" adds
                // MessageType = 3 to the query, while "x" leaves the list unfiltered by type.
                if (!BaseDetail.IsNullOrEmpty(@"MessageType") && int.TryParse(BaseDetail[@"MessageType"].ToString(), out int Type)) Sql.Append("MessageType", Type, FieldType.Number, "=");
                // Rows whose deleted flag is true are excluded. The ordering puts the newest
                // MessageDate first.
                Sql.Append("deleted", false, FieldType.TrueFalse);
                Sql.OrderBy = "MessageDate desc";
                // Data stays open for the rest of this block because the grid keeps a reference to
                // it through Grid.Data. Compile therefore has to run before this using ends.
                using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Paging, Sql.Create()))
                {
                    // An empty result swaps the grid for an empty-state element. In that case no
                    // columns or row buttons are built at all.
                    if (!Data.Empty())
                    {
                        #region  Table
                        AdvObjectItem Grid = Body.Items.Add(@"Grid", ComponentType.Table);
                        Grid.Items = new AdvObjectItems();
                        Grid.Data = Data;
                        // The search and quick-edit events point back under BaseUrl. The bracketed
                        // tokens name columns of the row, so each row's UserId and UserMessageId
                        // go into its own URL.
                        Grid.AddEvent(ItemEvent.OnSearch, BaseUrl + @"/search/?userId=[userId]");
                        Grid.AddAttribute(ItemAttribute.SearchMax, Application.MaxRowCount);
                        Grid.AddEvent(ItemEvent.OnEdit, BaseUrl + @"/quick/?userId=[userId]&UserMessageId=[UserMessageId]");

                        AdvObjectItem Row = Grid.Items.Add(@"Row", ComponentType.None);
                        Row.Title = new AdvObjectPart(User.Title(Titles.Row));
                        // The Row column shows a running index. The [inc(_Index)] expression is
                        // handed to the compiler as text and is not computed here.
                        Row.Value = new ActionResult(@"[inc(_Index)]");

                        // Each column item is named after a UserMessages column, so each cell
                        // draws the matching field of the row. MessageDate uses the Date
                        // component, and the rest use None.
                        AdvObjectItem oMessageType = Grid.Items.Add(@"MessageType", ComponentType.None);
                        oMessageType.Title = new AdvObjectPart(User.Title(Titles.MessageType));

                        AdvObjectItem oMessageName = Grid.Items.Add(@"MessageName", ComponentType.None);
                        oMessageName.Title = new AdvObjectPart(User.Title(Titles.MessageName));

                        AdvObjectItem oMessageDate = Grid.Items.Add(@"MessageDate", ComponentType.Date);
                        oMessageDate.Title = new AdvObjectPart(User.Title(Titles.Date));

                        AdvObjectItem oMessageShow = Grid.Items.Add(@"MessageShow", ComponentType.None);
                        oMessageShow.Title = new AdvObjectPart(User.Title(Titles.Show));

                        AdvObjectItem oMessageTag = Grid.Items.Add(@"MessageTag", ComponentType.None);
                        oMessageTag.Title = new AdvObjectPart(User.Title(Titles.Tags));

                        #region  Actions


                        // Each row button opens its target in a layer (OpenLayer). Its URL joins
                        // BaseUrl with a path that carries the row's UserId and UserMessageId
                        // tokens.
                        AdvObjectItem ActionShow = Grid.Items.Add(@"Show", ComponentType.Button, HtmlButtonType.Button);
                        ActionShow.Title = new AdvObjectPart(User.Title(Titles.Display));
                        ActionShow.Action = User.CreateUrl(RunOption, BaseUrl, "/view/?UserId=[UserId]&UserMessageId=[UserMessageId]");
                        ActionShow.AddAttribute(ItemAttribute.SearchType, Ultra_Type.OpenLayer);

                        AdvObjectItem ActionEdit = Grid.Items.Add(@"Edit", ComponentType.Button, HtmlButtonType.Button);
                        ActionEdit.Title = new AdvObjectPart(User.Title(Titles.Edit));
                        ActionEdit.Action = User.CreateUrl(RunOption, BaseUrl, "/Edit/?UserId=[UserId]&UserMessageId=[UserMessageId]");
                        ActionEdit.AddAttribute(ItemAttribute.SearchType, Ultra_Type.OpenLayer);
                        // SetAccess ties the Edit button to AccessRole.Edit for the current user
                        // and run options.
                        ActionEdit.SetAccess(User, RunOption, AccessRole.Edit);

                        AdvObjectItem ActionDelete = Grid.Items.Add(@"Delete", ComponentType.Button, HtmlButtonType.Button);
                        ActionDelete.Title = new AdvObjectPart(User.Title(Titles.Delete));
                        ActionDelete.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/?UserId=[UserId]&UserMessageId=[UserMessageId]");
                        ActionDelete.AddAttribute(ItemAttribute.SearchType, Ultra_Type.OpenLayer);

                        #endregion
                    }
                    else
                    {
                        AdvObjectItem EmptyState = Body.Items.Add(@"EmptyState", SystemElementType.StateEmpty);
                        EmptyState.Title = new AdvObjectPart(User.Title(Titles.User));
                    }
                    #endregion
                    #endregion

                    return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
                }
            }
        }
    }


    /// <summary>
    /// Show user message
    /// </summary>
    /// <param name="User">Current user</param>
    /// <param name="RunOption">Processing behavior parameters</param>
    /// <param name="BaseDetail">User selected parameters</param>
    /// <param name="UserId">User identification</param>
    /// <returns>Result is action to draw the object, or error message</returns>
    public static ActionResult ShowMessage(AdvUser User, RunOption RunOption, Parameters BaseDetail, int UserId)
    {
        int UserMessageId;
        // The message id must also parse as an int. A missing or malformed id returns
        // InformationNotCorrect, which is distinct from the ResultNotFound note given when the id
        // parses but matches no row.
        if (!BaseDetail.IsNullOrEmpty(@"UserMessageId") && int.TryParse(BaseDetail[@"UserMessageId"].ToString(), out UserMessageId))
        {
            // Sql is declared with using var, so it is disposed when the enclosing if block ends,
            // after the result has been built or the not-found note returned.
            using var Sql = new AdvSql(SqlSource.Platform, "UserMessages");
            // Only one row is wanted. Filtering on both UserId and UserMessageId means an id that
            // belongs to another account, or to a deleted message, finds nothing.
            Sql.Output = "top 1 *";
            Sql.Append("UserId", UserId, FieldType.Number, "=");
            Sql.Append("UserMessageId", UserMessageId, FieldType.Number, "=");
            Sql.Append("deleted", false, FieldType.TrueFalse);
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create()))
            {
                // Read returns false when no row matched, and control then falls through to the
                // ResultNotFound note below.
                if (Data.Read())
                {
                    #region Draw
                    // Page is a Macro element made of plain fields, one per column shown. A column
                    // that reads null leaves its field without a Value, instead of calling
                    // ToString on null.
                    using (AdvObjectItem Page = new AdvObjectItem(@"Page", ComponentType.Macro))
                    {
                        Page.Items = new AdvObjectItems();

                        AdvObjectItem MessageType = Page.Items.Add(@"MessageType");
                        MessageType.Title = new AdvObjectPart(User.Title(Titles.MessageType));
                        if (Data["MessageType"] != null) MessageType.Value = new ActionResult(Data["MessageType"].ToString());

                        AdvObjectItem MessageName = Page.Items.Add(@"MessageName");
                        MessageName.Title = new AdvObjectPart(User.Title(Titles.MessageName));
                        if (Data["MessageName"] != null) MessageName.Value = new ActionResult(Data["MessageName"].ToString());


                        AdvObjectItem MessageDate = Page.Items.Add(@"MessageDate");
                        MessageDate.Title = new AdvObjectPart(User.Title(Titles.Date));
                        if (Data["MessageDate"] != null) MessageDate.Value = new ActionResult(Data["MessageDate"].ToString());

                        AdvObjectItem MessageText = Page.Items.Add(@"MessageText");
                        MessageText.Title = new AdvObjectPart(User.Title(Titles.Text));
                        if (Data["MessageText"] != null) MessageText.Value = new ActionResult(Data["MessageText"].ToString());

                        AdvObjectItem MessageShow = Page.Items.Add(@"MessageShow");
                        MessageShow.Title = new AdvObjectPart(User.Title(Titles.Show));
                        if (Data["MessageShow"] != null) MessageShow.Value = new ActionResult(Data["MessageShow"].ToString());

                        AdvObjectItem MessageTag = Page.Items.Add(@"MessageTag");
                        MessageTag.Title = new AdvObjectPart(User.Title(Titles.Tags));
                        if (Data["MessageTag"] != null) MessageTag.Value = new ActionResult(Data["MessageTag"].ToString());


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

    public static ActionResult InsertMessage(AdvUser User, RunOption RunOption, Parameters BaseDetail, int UserId)
    {
        return new ActionResult(ResultType.Status200Ok);
    }

    public static ActionResult EditMessage(AdvUser User, RunOption RunOption, Parameters BaseDetail, int UserId)
    {
        return new ActionResult(ResultType.Status200Ok);
    }

    public static ActionResult DeleteMessage(AdvUser User, RunOption RunOption, Parameters BaseDetail, int UserId)
    {
        return new ActionResult(ResultType.Status200Ok);
    }

    public static ActionResult SaveMessage(AdvUser User, RunOption RunOption, Parameters BaseDetail, int UserId)
    {
        return new ActionResult(ResultType.Status200Ok);
    }
}
