/*
 * Registers and serves the admin page for URL rewriting rules kept in the Rewritings table.
 * Initial registers ManageRewriting at BaseUrl; ManageRewriting sends the action segment to
 * listing, the form, loading a row for edit, saving, soft delete or refresh, and the empty segment
 * draws a page that holds both the form and the grid. Rows are never physically removed: Delete
 * sets Deleted to 1, and both the grid and the duplicate check look only at rows where Deleted is
 * 0. Save and Delete change only the table; Refresh is the step here that copies the table into
 * the business's Rewriting collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;

public static class Rewriting
{
    /// <summary>
    /// Must run once at startup for the action to exist. It registers ManageRewriting under the
    /// name Platform.ManageRewriting with the listed action types, normal security, admin themes
    /// and an icon, then sets the title on the returned action as a language key.
    /// </summary>
    public static void Initial()
    {
        var RewritingAction = Application.Add(
          ActName: "Platform.ManageRewriting",
          ActAction: "ManageRewriting",
          ActRun: ManageRewriting,
          ActType: new ActionType[]
                {
                   ActionType.Systemic,
                   ActionType.Base,
                   ActionType.Protected,
                   ActionType.Platform,
                   ActionType.Hidden
                },
          SecurityType: SecurityType.Normal,
          ThemesType: ThemesType.AdminThemes,
          ActUrl: BaseUrl,
          ActIcon:"rewriting.png");
        RewritingAction.ActTitle = new AdvObjectPart("language.ManageRewriting");
    }
    /// <summary>
    /// Although this is declared below Initial, it is a static field initializer, so it is set
    /// before Initial reads it as ActUrl. It also serves as the prefix for Code.GetActionType.
    /// </summary>
    static string BaseUrl = "/admin/rewriting/";

    private static ActionResult ManageRewriting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Each segment handled below is reached through urls built from BaseUrl, such as
        // /admin/rewriting/edit/.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);

        switch (ActionType)
        {
            case "show":
                return Search(User, RunOption, BaseDetail);
            case "insert":
                return Insert(User, RunOption, BaseDetail);
            case "edit":
                return Edit(User, RunOption, BaseDetail);
            case "delete":
                return Delete(User, RunOption, BaseDetail);
            case "save":
                return Save(User, RunOption, BaseDetail);
            case "refresh":
                return Refresh(User, RunOption, BaseDetail);
            // The empty segment puts Insert's output in the form slot and Search's output in the
            // list slot. A user without insert access therefore sees the access result where the
            // form would be.
            case "":
                using (AdvObjectItem DrawItem = new AdvObjectItem("Page", ComponentType.Division))
                {
                    DrawItem.Items = new AdvObjectItems();
                    AdvObjectItem form = DrawItem.Items.Add("form", ComponentType.Division);
                    form.Value = Insert(User, RunOption, BaseDetail);

                    AdvObjectItem List = DrawItem.Items.Add("List", ComponentType.Division);
                    List.Value = Search(User, RunOption, BaseDetail);

                    // The toolbar's only button is named Back, but it links to the refresh action
                    // and uses the Refresh title and image.
                    using (AdvObjectItem ToolItem = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        ToolItem.Items = new AdvObjectItems();
                        AdvObjectItem buNew = ToolItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        buNew.Action = User.CreateUrl(RunOption, "/admin/rewriting/refresh/");
                        buNew.Title = new AdvObjectPart(User.Title(Titles.Refresh));
                        buNew.Image = new AdvObjectImage("Refresh.png");

                        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.ManageRewriting),
                        ElementCompiler.Compile(User, RunOption, DrawItem, RunOption.DrawOption, BaseDetail),
                        "Rewriting", "", "",
                        Page_Link: ToolItem, BaseDetail: BaseDetail);
                    }

                }
                // Any other segment returns the not-found message as a plain result, not a full
                // page.
                default:
                return new ActionResult(User.Message(Messages.ErrorNotFindAction));
        }
    }

    /// <summary>
    /// Builds the grid of live rewriting rows. The Row column counts rows through an expression;
    /// the other label columns are named after Rewritings fields; the delete and edit buttons carry
    /// each row's [RewritingId] and run in place. The grid pages at Application.MaxRowCount rows.
    /// </summary>
    private static ActionResult Search(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItems ItemColumns = new AdvObjectItems())
        {

            #region Columns
            AdvObjectItem RowColumn = ItemColumns.Add("Row", ComponentType.Label);
            RowColumn.Title = new AdvObjectPart(User.Title(Titles.Row));
            RowColumn.Value = new ActionResult("[inc(_Index)]");
            RowColumn.ItemWidth = 35;

            // These label columns set no Value; their item names match the Rewritings field names.
            RowColumn = ItemColumns.Add("RewritingType", ComponentType.Label);
            RowColumn.Title = new AdvObjectPart(User.Title(Titles.Type));
            RowColumn.ItemWidth = 100;

            RowColumn = ItemColumns.Add("RewritingName", ComponentType.Label);
            RowColumn.Title = new AdvObjectPart(User.Title(Titles.Title));
            RowColumn.ItemWidth = 100;

            RowColumn = ItemColumns.Add("RewritingUrl", ComponentType.Label);
            RowColumn.Title = new AdvObjectPart(User.Title(Titles.Url));
            RowColumn.ItemWidth = 300;

            RowColumn = ItemColumns.Add("RewritingValue", ComponentType.Label);
            RowColumn.Title = new AdvObjectPart(User.Title(Titles.Value));
            RowColumn.ItemWidth = 300;

            RowColumn = ItemColumns.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
            RowColumn.ItemWidth = 35;
            RowColumn.Action = User.CreateUrl(RunOption, "/admin/rewriting/delete/?RewritingId=[RewritingId]");
            RowColumn.Title = new AdvObjectPart(User.Title(Titles.Delete));
            RowColumn.Image = new AdvObjectImage("delete.png");
            RowColumn.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

            RowColumn = ItemColumns.Add("Edit", ComponentType.Button, HtmlButtonType.Ultra);
            RowColumn.ItemWidth = 35;
            RowColumn.Action = User.CreateUrl(RunOption, "/admin/rewriting/edit/?RewritingId=[RewritingId]");
            RowColumn.Title = new AdvObjectPart(User.Title(Titles.Edit));
            RowColumn.Image = new AdvObjectImage("Edit.png");
            RowColumn.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            // Only the Edit button is limited by CanEdit here; Delete shows for everyone and does
            // its own access check when run.
            RowColumn.SetAccess(User, RunOption, AccessRole.CanEdit);
            #endregion
            #region Quary
            using (SqlOption option = new SqlOption())
            {
                // Deleted = 0 hides rows that Delete has soft-deleted.
                using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, option, "Select * from Rewritings where (Deleted = 0)"))
                {


                    #endregion

                    #region Compile
                    using (AdvObjectItem Item = new AdvObjectItem("Grid", ComponentType.Grid))
                    {
                        Item.AddAttribute(ItemAttribute.PagingCount, Application.MaxRowCount);
                        Item.Items = ItemColumns;
                        Item.Data = Data;
                        return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail);
                    }
                }
                #endregion

            }
        }
    }

    /// <summary>
    /// Saves one rule. A RewritingId in BaseDetail means update and needs CanEdit; no RewritingId
    /// means insert and needs CanInsert. The url must not be blank, and no other live row may have
    /// the same url; then the row is written, and on success the client is told to reload the list.
    /// </summary>
    private static ActionResult Save(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        bool IsEditSave = !BaseDetail.IsNullOrEmpty("RewritingId");
        if ((IsEditSave ? RunOption.Access.CanEdit : RunOption.Access.CanInsert) != true)
        {
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access,
                IsEditSave ? Messages.ErrorNotEditAccess : Messages.ErrorNotInsertAccess, BaseUrl,
                BaseUrl + "/save/", BaseDetail);
        }
        using (DetailList SqlDetail = new DetailList())
        {
            #region Check Empty
            // Trim makes a url of only spaces count as empty.
            if (BaseDetail["RewritingUrl"].ToString().Trim() == "")
            {
                return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning),
                         User.Message(Messages.ErrorEmptyData), "");
            }
            #endregion
            #region Check Exist
            string NotExistDock = "";
            {
                System.Text.StringBuilder NotFilter = new System.Text.StringBuilder();
                // The duplicate filter compares the trimmed, lowercased url. For example, " /Shop
                // " is matched as '/shop'.
                NotFilter.Append("and(RewritingUrl=" + Code.Quote(BaseDetail["RewritingUrl"].ToString().Trim().ToLower(), "'") + ")");
                // When editing, the row's own id is excluded so that saving without changing its
                // url is not a duplicate. For example, RewritingId=7 adds and(RewritingId<>7). An
                // id of -1, or one that doesn't parse, adds no exclusion.
                if (BaseDetail["RewritingId"].ToString() != "" && BaseDetail["RewritingId"].ToString() != "-1"
                    && int.TryParse(BaseDetail["RewritingId"].ToString(), out int ExistId))
                {
                    NotFilter.Append("and(RewritingId<>" + ExistId.ToString() + ")");
                }
                NotExistDock = NotFilter.ToString();
            }

            using (SqlOption Option = new SqlOption())
            {
                // top 1 is enough because only the existence of a clashing row matters.
                using (AdvData Data = User.Business(RunOption).Query().
                          ExecSQL(User, RunOption, Option, "Select top 1 * from Rewritings where (Deleted=0)" + NotExistDock))
                {

                    if (!Data.Empty())
                    {
                        return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning),
                        User.Message(Messages.ErrorExistProgram), "");
                    }
                }
            }
            #endregion
            #region Create
            // RewritingType is written as an integer. Deleted is always set to false, so saving
            // also makes a row live.
            SqlDetail.Add("RewritingType", BaseDetail["RewritingType"].ToString(), FieldType.Integer);
            SqlDetail.Add("RewritingName", BaseDetail["RewritingName"].ToString());
            SqlDetail.Add("RewritingUrl", BaseDetail["RewritingUrl"].ToString());
            SqlDetail.Add("RewritingValue", BaseDetail["RewritingValue"].ToString());
            SqlDetail.Add("Deleted", "false", FieldType.Boolean);

            SqlResult UpdateResult;
            using(SqlOption option=new SqlOption())
            {
                // With a RewritingId, the row is updated by that key, which is marked AutoInc;
                // without one, a new row is inserted and RewritingId is given as its key field.
                if (!BaseDetail.IsNullOrEmpty("RewritingId"))
                {
                    SqlDetail.Add("RewritingId", BaseDetail["RewritingId"].ToString(), FieldType.AutoInc);
                    UpdateResult = User.Business(RunOption).Query().ProUpdate(User, RunOption, option, "Rewritings", SqlDetail, "RewritingId");
                }
                else
                {
                    UpdateResult = User.Business(RunOption).Query().ProInsert(User, RunOption, option, "Rewritings", SqlDetail, "RewritingId");
                }
                if (UpdateResult.ResultType == ResultType.Success)
                {
                    // On success, the notice is followed by a client script call,
                    // ShowRewriting('divRewriting').
                    return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "")
                        .Append(JavaScript.ShowScript("ShowRewriting('divRewriting');"));
                }

                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
            }
            #endregion
        }
    }

    /// <summary>
    /// Builds the rule form for both the empty page and the "insert" action. Each field is filled
    /// from BaseDetail only when that key is present, so missing keys leave the field blank. The
    /// hidden RewritingId field is what lets Save tell an edit from an insert.
    /// </summary>
    private static ActionResult Insert(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
    
            #region Access
            if (RunOption.Access.CanInsert != true)
            {
                return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access,
                    Messages.ErrorNotInsertAccess, BaseUrl,
                    BaseUrl + "/insert/", BaseDetail);
            }
            #endregion

            #region Form
            using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
            {
                Form.Items = new AdvObjectItems();
                // The hidden field's value is empty for a new rule. Edit fills it through
                // SetDetail, which turns the next Save into an update.
                AdvObjectItem ContractId = Form.Items.Add("RewritingId", ComponentType.Hidden);
                if (BaseDetail["RewritingId"] != null)
                {
                    ContractId.Value = new ActionResult(BaseDetail["RewritingId"].ToString());
                }
                AdvObjectItem RewritingType = Form.Items.Add("RewritingType", ComponentType.Select);
                if (BaseDetail["RewritingType"] != null)
                {
                    RewritingType.Value = new ActionResult(BaseDetail["RewritingType"].ToString());
                }
                RewritingType.Title = new AdvObjectPart(User.Title(Titles.Type));

                AdvObjectItem RewritingName = Form.Items.Add("RewritingName", ComponentType.TextBox);
                if (BaseDetail["RewritingName"] != null)
                {
                    RewritingName.Value = new ActionResult(BaseDetail["RewritingName"].ToString());
                }
                RewritingName.Title = new AdvObjectPart(User.Title(Titles.Name));

                AdvObjectItem RewritingUrl = Form.Items.Add("RewritingUrl", ComponentType.TextBox);
                if (BaseDetail["RewritingUrl"] != null)
                {
                    RewritingUrl.Value = new ActionResult(BaseDetail["RewritingUrl"].ToString());
                }
                RewritingUrl.Title = new AdvObjectPart(User.Title(Titles.Url));

                AdvObjectItem RewritingValue = Form.Items.Add("RewritingValue", ComponentType.TextBox);
                if (BaseDetail["RewritingValue"] != null)
                {
                    RewritingValue.Value = new ActionResult(BaseDetail["RewritingValue"].ToString());
                }
                RewritingValue.Title = new AdvObjectPart(User.Title(Titles.Value));

                AdvObjectItem Buttons = Form.Items.Add("Buttons", ComponentType.Buttons);
                Buttons.Items = new AdvObjectItems();


                // Save is a form button, so it submits the fields to Save; New is an Ultra button.
                // Both run in place.
                AdvObjectItem BuSave = Buttons.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
                BuSave.Title = new AdvObjectPart(User.Title(Titles.Save));
                BuSave.Class.Append("sp-btn-save");
                BuSave.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

                AdvObjectItem BuNew = Buttons.Items.Add("New", ComponentType.Button, HtmlButtonType.Ultra);
                BuNew.Title = new AdvObjectPart(User.Title(Titles.New));
                BuNew.Class.Append("sp-btn-new");
                BuNew.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

                return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail);
            }
            #endregion

       
    }

    /// <summary>
    /// Needs CanEdit and a RewritingId that parses as an int. It loads that row and returns a
    /// SetDetail script whose five keys match the form's item names, so the existing form is filled
    /// in place instead of a new page being drawn.
    /// </summary>
    private static ActionResult Edit(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (RunOption.Access.CanEdit != true)
        {
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access,
                Messages.ErrorNotEditAccess, BaseUrl,
                BaseUrl + "/edit/", BaseDetail);
        }
        // The ?. turns a missing value into null; TryParse then fails, and a not-found notice is
        // returned instead of an exception.
        if (!int.TryParse(BaseDetail["RewritingId"].DetailValue?.ToString(), out int RewritingId))
        {
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Edit), User.Message(Messages.ErrorFindItem), "");
        }
        using (SqlOption option = new SqlOption())
        {
            using (AdvData Data = User.Business(RunOption).Query().
                ExecSQL(User, RunOption, option, "Select top 1 * from Rewritings where RewritingId=" + RewritingId.ToString()))
            {
                // Only the first row is read; if no row matches, the same not-found notice is
                // returned as for a bad id.
                if (Data.Read())
                {
                    using (DetailList detail = new DetailList())
                    {
                        detail.Add("RewritingId", Data["RewritingId"].ToString());
                        detail.Add("RewritingType", Data["RewritingType"].ToString());
                        detail.Add("RewritingName", Data["RewritingName"].ToString());
                        detail.Add("RewritingUrl", Data["RewritingUrl"].ToString());
                        detail.Add("RewritingValue", Data["RewritingValue"].ToString());
                        return JavaScript.SetDetail(detail);
                    }
                }
                return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Edit), User.Message(Messages.ErrorFindItem), "");
            }
        }
    }

    /// <summary>
    /// Deletes in two steps, under the CanEdit check. With no Confirm key it returns a confirm
    /// prompt whose url adds Confirm=True; a non-empty Confirm soft-deletes the row; an empty
    /// Confirm returns the cancel message. For example, RewritingId=5 first yields a prompt for
    /// ?Confirm=True&amp;RewritingId=5, and that url then deletes row 5.
    /// </summary>
    private static ActionResult Delete(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (RunOption.Access.CanEdit != true)
        {
            return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access,
                Messages.ErrorNotDeleteAccess, BaseUrl,
                BaseUrl + "/delete/", BaseDetail);
        }
        ActionResult Result;
        if (BaseDetail["Confirm"] != null)
        {
            if (BaseDetail["Confirm"].ToString() != "")
            {
                if (!int.TryParse(BaseDetail["RewritingId"].ToString(), out int RewritingId))
                {
                    return new ActionResult(User.Message(Messages.ErrorFindItem));
                }
                using (SqlOption option = new SqlOption())
                {
                    // The row stays in the table with Deleted = 1, which hides it from the grid;
                    // the in-memory entry is removed only on the next Refresh.
                    User.Business(RunOption).Query().RunSQL(User, RunOption, option, "Update Rewritings Set Deleted = 1 " +
                                 " where RewritingId=" + RewritingId.ToString());
                    // The result is the success message followed by the
                    // ShowRewriting('divRewriting') script as text.
                    Result = new ActionResult(User.Message(Messages.SuccessDelete)+ JavaScript.ShowScript("ShowRewriting('divRewriting');")?.ToString());
                }
            }
            else
            {
                return new ActionResult(User.Message(Messages.UserCancel));
            }
        }
        else
        {
            return JavaScript.ShowConfirm("/admin/Rewriting/Delete/?Confirm=True&RewritingId=" + BaseDetail["RewritingId"].ToString());
        }

        return Result;
    }

    /// <summary>
    /// Copies the whole table, deleted rows included, into the business's Rewriting collection.
    /// Live rows are added or replaced from their full row detail, and deleted rows are removed by
    /// their url. A table with 3 live rows and 2 deleted rows gives the notice "Total 3 Deleted 2".
    /// </summary>
    private static ActionResult Refresh(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using(SqlOption option=new SqlOption())
         {
            using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, option, "Select * from Rewritings"))
            {
                int Total = 0;
                int DeleteCount = 0;
                while (Data.Read())
                {
                    // Deleted is tested through its lowercased string form, so any value whose
                    // text is not "false" is counted as deleted.
                    if (Data["Deleted"].ToString().ToLower() == "false")
                    {
                        User.Business(RunOption).Rewriting.AddReplace(new BusinessRewriting(Data.RowToDetail()));
                        Total += 1;
                    }
                    else
                    {
                        User.Business(RunOption).Rewriting.Remove(Data["RewritingUrl"].ToString());
                        DeleteCount += 1;
                    }

                }
                return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Result), "Total " + Total.ToString() + " Deleted " + DeleteCount.ToString(), "");
            }
        }
    }
}
