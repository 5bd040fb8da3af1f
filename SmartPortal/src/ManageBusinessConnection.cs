/*
 * Serves the admin pages that list, add, edit and export the database connection records of a
 * business. Draw reads the action from the request, matched against BaseUrl, and routes to a
 * handler. Actions that target one record need a BusinessConnectionId that parses as an integer.
 * Show builds a grid from BusinessConnectionHandler.Loads, with edit and delete buttons whose URLs
 * hold bracketed column names. Insert and Edit both render the shared Form, which posts back to
 * BaseUrl so that the "save" action rebuilds a BusinessConnection from the posted fields and
 * stores it. Each page that changes data first checks the user's role through
 * RunOption.CheckAccess.
 */
using System;
using System.Data;
using System.Linq;
using SmartPlatform;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using System.Web;

public static class ManageBusinessConnection
{
    /// <summary>
    /// Set once when the type is initialized, from Application.DefaultAdminUrl. Every URL built
    /// here is relative to it, and Form posts back to it so that submissions come back through
    /// Draw.
    /// </summary>
    static string BaseUrl = Application.DefaultAdminUrl + "/business/Connection/";
    #region Draw
    internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        // The action comes from the request parameters against BaseUrl. An empty string means
        // there is no action segment, so the connection list is shown.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (ActionType)
        {
            case "": return Show(User, RunOption, BaseDetail, BusinessId);
            case "show": return View(User, RunOption, BaseDetail, BusinessId);
            case "insert": return Insert(User, RunOption, BaseDetail, BusinessId);
            case "save": return Save(User, RunOption, BaseDetail, BusinessId);
            default:
                {
                    // Edit, delete and export act on one record, so they only run when
                    // BusinessConnectionId is present and numeric. For example, "edit" with
                    // BusinessConnectionId=abc gets the URL note and never reaches Edit.
                    if (!(BaseDetail.IsNull("BusinessConnectionId")) && Int32.TryParse(BaseDetail["BusinessConnectionId"].ToString(), out int BusinessConnectionId))
                        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                        {
                            case "edit": return Edit(User, RunOption, BaseDetail, BusinessId, BusinessConnectionId);
                            case "delete": return Delete(User, RunOption, BaseDetail, BusinessId, BusinessConnectionId);
                            case "export": return Export(User, RunOption, BaseDetail, BusinessId, BusinessConnectionId);
                            // An action that is not recognised but has a valid id, such as "foo"
                            // with BusinessConnectionId=5, gets the illegal-operation message.
                            default: return new ActionResult(User.Message(Messages.IllegalOperation));
                        }
                    else return UltraPage.ShowNote(User, RunOption, ResultType.ActionFail, Titles.UrlNote, Messages.UrlQuery, Suggestions.TrySpecifyComponent);
                }
        }
    }
    /// <summary>
    /// Builds the list page for one business: a record grid plus a link bar with Back and Insert.
    /// </summary>
    private static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        using (AdvObjectItem Content = new AdvObjectItem("Grid", ComponentType.RecordList))
        {
            Content.Items = new AdvObjectItems();
            // The rows come from BusinessConnectionHandler.Loads for this BusinessId. Each column
            // below binds to a row field by its item name.
            Content.Data = BusinessConnectionHandler.Loads(User, RunOption, BusinessId);

            AdvObjectItem Index = Content.Items.Add("Row", ComponentType.RecordListRowIndex);
            Index.Title = new AdvObjectPart(User.Title(Titles.Index));
            // This column binds no data field. Its value is the bracketed expression, passed to
            // the element compiler as is.
            Index.Value = new ActionResult("[inc(_Index)]");
            Index.ItemWidth = 35M;

            AdvObjectItem BusinessId1 = Content.Items.Add("BusinessId", ComponentType.DataColumn);
            BusinessId1.Title = new AdvObjectPart(User.Title(Titles.Business));
            // The business column shows a name rather than the raw id. The business list is the
            // lookup data: DataValue BusinessId matches the row's value, and DataText BusinessName
            // is the text displayed.
            BusinessId1.Data = Application.Businesses.ToData(User, RunOption);
            BusinessId1.AddAttribute(ItemAttribute.DataText, "BusinessName");
            BusinessId1.AddAttribute(ItemAttribute.DataValue, "BusinessId");
            BusinessId1.ItemWidth = 50M;

            AdvObjectItem ConnectionType = Content.Items.Add("ConnectionType", ComponentType.DataColumn);
            ConnectionType.Title = new AdvObjectPart(User.Title(Titles.Type));
            // Stored type values are shown through the data list built from the
            // BusinessConnectionType enum.
            ConnectionType.Data = Code.ToData(User, RunOption, typeof(BusinessConnectionType));
            ConnectionType.AddAttribute(ItemAttribute.HideUltra, 6);

            AdvObjectItem ConnectionName = Content.Items.Add("ConnectionName", ComponentType.Text);
            ConnectionName.Title = new AdvObjectPart(User.Title(Titles.Name));

            AdvObjectItem ConnectionCode = Content.Items.Add("ConnectionCode", ComponentType.Text);
            ConnectionCode.Title = new AdvObjectPart(User.Title(Titles.Parameter));

            AdvObjectItem Edit = Content.Items.Add("Edit", ComponentType.ControlButton, HtmlButtonType.Default);
            Edit.ItemWidth = 30M;
            Edit.Title = new AdvObjectPart(User.Title(Titles.Edit));
            // The bracketed names stand for row columns. Draw needs BusinessConnectionId in the
            // query to route edit and delete to a record.
            Edit.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?BusinessId=[BusinessId]&BusinessConnectionId=[BusinessConnectionId]");
            // The button is tied to the Edit role, and Delete below to the Delete role, so that
            // access is decided per user.
            Edit.SetAccess(User, RunOption, AccessRole.Edit);

            AdvObjectItem Delete = Content.Items.Add("Delete", ComponentType.ControlButton, HtmlButtonType.Default);
            Delete.ItemWidth = 30M;
            Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Delete.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/?BusinessId=[BusinessId]&BusinessConnectionId=[BusinessConnectionId]");
            Delete.SetAccess(User, RunOption, AccessRole.Delete);
            Delete.AddAttribute(ItemAttribute.Type, Ultra_Type.ButtonDelete);
            Delete.AddAttribute(ItemAttribute.TopWidthPercent, 0.5);
            Delete.AddAttribute(ItemAttribute.BottomHeightPercent, 0.5);

            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.CollectionList))
            {
                PageLinks.Items = new AdvObjectItems();

                AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.ControlButton);
                // Back depends on where the user came from. With _Source=detail, compared without
                // regard to case, it returns to the parent's detail page for this business. With
                // BusinessId 0 it returns to the parent of BaseUrl. Otherwise it goes to the
                // business list.
                if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase))
                {
                    Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/Detail/?BusinessId=" + BusinessId.ToString());
                }
                else if (BusinessId == 0)
                {
                    Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                }
                else
                {
                    Back.Action = User.CreateUrl(RunOption, "/admin/business/list/");
                }
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = User.CreateIcon(RunOption, "/object/back.png");

                AdvObjectItem Insert = PageLinks.Items.Add("insert", ComponentType.ControlButton);
                // The Insert link carries BusinessId so that Insert can preset it on the new
                // record.
                Insert.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?BusinessId=" + BusinessId.ToString());
                Insert.Title = new AdvObjectPart(User.Title(Titles.Insert));
                Insert.Image = User.CreateIcon(RunOption, "/object/insert.png");
                // The Insert button is gated by the Create role, the same role that Insert itself
                // checks.
                Insert.SetAccess(User, RunOption, AccessRole.Create);

                string Title = User.Title(Titles.Source) + ":" + Code.GetBusinessTitle(BusinessId);
                // The grid is compiled with the request parameters and placed in the page together
                // with PageLinks. Both items are disposed when their using blocks exit after
                // ShowPage returns.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, Title, ElementCompiler.Compile(User, RunOption, Content, RunOption.DrawOption, BaseDetail.GetList()), "Begin", "", "", PageLinks, BaseDetail);
            }
        }
    }
    private static ActionResult View(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        using (ActionMessage ActionResult = new ActionMessage(ResultType.IllegalOperation))
        {
            ActionResult.Note = User.Message(Messages.Incomplete);
            return UltraPage.ShowWarning(User, RunOption, ActionResult);
        }
    }
    private static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        // One form posts both new and existing records, so either the Create or the Edit right is
        // enough. Only a user with neither is refused.
        if (!RunOption.CheckAccess(User, AccessRole.Create) && !RunOption.CheckAccess(User, AccessRole.Edit))
        { return UltraPage.ShowNote(User, RunOption, ResultType.Permission, User.Title(Titles.NoEnough), User.Message(Messages.NoEnough)); }

        // The record is built straight from the posted fields, including the hidden
        // BusinessConnectionId and BusinessId that Form writes. BusinessConnectionHandler.Save
        // stores it and reports the outcome.
        using (BusinessConnection item = new BusinessConnection(BaseDetail.GetList()))
        {
            SqlResult Result = BusinessConnectionHandler.Save(User, RunOption, item);
            if (Result.ResultType == ResultType.Success)
            {
                // On success the user sees a notice, then a script navigates to the parent of
                // BaseUrl. On failure the SqlResult is shown in a notice, and no navigation script
                // is added.
                return JavaScript.ShowNotice(User, LogType.Save, Titles.DataInformation, Messages.SuccessSave).Append(JavaScript.ShowPage(UltraUrl.ParentUrl(BaseUrl)));
            }
            else return JavaScript.ShowNotice(User, RunOption, LogType.Fail, Titles.Save, Result);
        }
    }
    /// <summary>
    /// Renders the editor for one connection, filled from Connection. Insert calls it with a blank
    /// record and Edit with a loaded one. The form posts to BaseUrl, and the Save button's "/save/"
    /// action routes through Draw to Save.
    /// </summary>
    private static ActionResult Form(AdvUser User, RunOption RunOption, BusinessConnection Connection)
    {
        using (AdvObjectItem ResultItem = new AdvObjectItem("Form", ComponentType.Form))
        {
            ResultItem.Items = new AdvObjectItems();
            ResultItem.Action = User.CreateUrl(RunOption, BaseUrl);
            ResultItem.Class.Append(PlatformClass.CommandPanel);

            // The hidden ids carry the record's identity through the post, so that Save rebuilds
            // the same record for the same business.
            AdvObjectItem BusinessConnectionId = ResultItem.Items.Add("BusinessConnectionId", ComponentType.InputHidden);
            BusinessConnectionId.Value = new ActionResult(Connection.BusinessConnectionId.ToString());

            AdvObjectItem BusinessId = ResultItem.Items.Add("BusinessId", ComponentType.InputHidden);
            BusinessId.Value = new ActionResult(Connection.BusinessId.ToString());

            AdvObjectItem ConnectionType = ResultItem.Items.Add("ConnectionType", ComponentType.Select);
            ConnectionType.Title = new AdvObjectPart(User.Title(Titles.Type));
            ConnectionType.ItemIsRequired = true;
            ConnectionType.Data = Code.ToData(User, RunOption, typeof(BusinessConnectionType));
            // The enum value is written as its integer, as a string, to preselect the type.
            ConnectionType.Value = new ActionResult(((int)Connection.ConnectionType).ToString());
            ConnectionType.AddAttribute(ItemAttribute.HideUltra, 6);

            AdvObjectItem ConnectionName = ResultItem.Items.Add("ConnectionName", ComponentType.Text);
            ConnectionName.Title = new AdvObjectPart(User.Title(Titles.Name));
            ConnectionName.Value = new ActionResult(Connection.ConnectionName);
            ConnectionName.ItemIsRequired = true;
            ConnectionName.AddAttribute(ItemAttribute.HideUltra, 6);

            AdvObjectItem ConnectionCode = ResultItem.Items.Add("ConnectionCode", ComponentType.Text);
            ConnectionCode.Title = new AdvObjectPart(User.Title(Titles.Parameter));
            ConnectionCode.Value = new ActionResult(Connection.ConnectionCode);
            ConnectionCode.AddAttribute(ItemAttribute.HideUltra, 6);

            AdvObjectItem ConnectionDataType = ResultItem.Items.Add("ConnectionDataType", ComponentType.Select);
            ConnectionDataType.Title = new AdvObjectPart(User.Title(Titles.DataSource));
            // The data-source options come from Application.DataBase. Each option shows TypeName,
            // and Index is its value.
            ConnectionDataType.Data = Application.DataBase.ToData(User, RunOption);
            ConnectionDataType.AddAttribute(ItemAttribute.DataText, "TypeName");
            ConnectionDataType.AddAttribute(ItemAttribute.DataValue, "Index");
            ConnectionDataType.Value = new ActionResult(Connection.ConnectionDataType);
            ConnectionDataType.AddAttribute(ItemAttribute.HideUltra, 6);

            AdvObjectItem ConnectionDataVersion = ResultItem.Items.Add("ConnectionDataVersion", ComponentType.Select);
            ConnectionDataVersion.Title = new AdvObjectPart(User.Title(Titles.DataVersion));
            // The version choices are a fixed list of code and label pairs written in the code,
            // not loaded from data.
            using (JsonList DataVersionList = new JsonArray())
            {
                DataVersionList.Add("SQL10", "SQL Server 2008");
                DataVersionList.Add("SQL11", "SQL Server 2012");
                DataVersionList.Add("SQL12", "SQL Server 2014 and Upper");
                ConnectionDataVersion.Data = UltraData.Create(User, RunOption, DataVersionList);
            }
            ConnectionDataVersion.Value = new ActionResult(Connection.ConnectionDataVersion);
            ConnectionDataVersion.AddAttribute(ItemAttribute.HideUltra, "6");

            AdvObjectItem ConnectionString = ResultItem.Items.Add("ConnectionString", ComponentType.TextArea);
            ConnectionString.Title = new AdvObjectPart(User.Title(Titles.Source));
            ConnectionString.Value = new ActionResult(Connection.ConnectionString);
            ConnectionString.ItemIsRequired = true;
            ConnectionString.AddAttribute(ItemAttribute.HideUltra, 12);

            AdvObjectItem Save = ResultItem.Items.Add("Save", ComponentType.ControlButton, HtmlButtonType.Submit);
            Save.Action = new ActionResult("/save/");
            Save.Title = new AdvObjectPart(User.Title(Titles.SaveData));
            Save.Class.Append(PlatformClass.SaveButton);
            Save.Class.Append(PlatformClass.ProcessButton);
            Save.AddAttribute(ItemAttribute.Type, Ultra_Type.Save);
            // The Save button reports into the division named "divMessage", added just below. The
            // two names must stay equal.
            Save.AddAttribute(ItemAttribute.Message, "divMessage");

            AdvObjectItem Message = ResultItem.Items.Add("divMessage", ComponentType.Division);
            Message.AddAttribute(ItemAttribute.DivisionType, HtmlDivisionType.Message.ToString());

            // An empty JsonObject is passed instead of the request parameters, so the field values
            // come only from Connection.
            return ElementCompiler.Compile(User, RunOption, ResultItem, RunOption.DrawOption, new JsonObject());
        }
    }
    private static ActionResult Insert(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Create))
        { return UltraPage.ShowNote(User, RunOption, ResultType.Permission, User.Title(Titles.NoEnough), User.Message(Messages.NoEnough)); }

        // Only BusinessId is set, so the form opens with empty fields for the chosen business.
        using (BusinessConnection Connection = new BusinessConnection())
        {
            Connection.BusinessId = BusinessId;
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.CollectionList))
            {
                PageLinks.Items = new AdvObjectItems();
                AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.ControlButton, HtmlButtonType.Default);
                // With no business chosen (0), Back returns to the parent of BaseUrl. Otherwise it
                // returns to this list, filtered by business.
                if (BusinessId == 0)
                {
                    Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                }
                else
                {
                    Back.Action = User.CreateUrl(RunOption, BaseUrl, "/?BusinessId=" + BusinessId.ToString());
                }
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                // Form builds the page body from the new Connection. Connection and PageLinks are
                // disposed when their using blocks exit after ShowPage returns.
                return UltraPage.ShowPage(User, RunOption, BaseUrl + "/insert/", User.Title(Titles.Business), Form(User, RunOption, Connection), "Manifest", "", "", PageLinks, BaseDetail);
            }
        }
    }
    private static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId, int BusinessConnectionId)
    {
        using (ActionMessage ActionResult = new ActionMessage(ResultType.IllegalOperation))
        {
            ActionResult.Note = User.Message(Messages.Incomplete);
            return UltraPage.ShowWarning(User, RunOption, ActionResult);
        }
    }

    /// <summary>
    /// Loads one connection by id and shows it in the shared form. The user must hold the Edit
    /// role.
    /// </summary>
    private static ActionResult Edit(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId, int BusinessConnectionId)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Edit))
        { return UltraPage.ShowNote(User, RunOption, ResultType.Permission, User.Title(Titles.Modify), User.Message(Messages.NoEnoughEdit)); }

        // Open returns null when no record has this id. That case is logged and shown as a
        // parameter error carrying the BusinessId.
        using (BusinessConnection Connection = BusinessConnectionHandler.Open(User, RunOption, BusinessConnectionId))
        {
            if (Connection == null)
            {
                return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.ErrorParameter, "EditBusiness", User.Message(Messages.NullConfig), User.Title(Titles.BusinessId) + ":" + BusinessId.ToString());
            }
            else
            {
                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.CollectionList))
                {
                    PageLinks.Items = new AdvObjectItems();
                    AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.ControlButton, HtmlButtonType.Default);
                    if (BusinessId == 0)
                    {
                        Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                    }
                    else
                    {
                        // Same Back rule as Insert: the parent page for business 0, otherwise this
                        // list filtered by business.
                        Back.Action = User.CreateUrl(RunOption, BaseUrl, "/?BusinessId=" + BusinessId.ToString());
                    }
                    Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                    return UltraPage.ShowPage(User, RunOption, BaseUrl + "/edit/", User.Title(Titles.Modify), Form(User, RunOption, Connection), "Business", "", "", PageLinks, BaseDetail);
                }
            }
        }
    }

    /// <summary>
    /// Shows one connection as JSON text. The user must hold the Edit role.
    /// </summary>
    private static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId, int BusinessConnectionId)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Edit))
        { return UltraPage.ShowNote(User, RunOption, ResultType.Permission, User.Title(Titles.NoEnough), User.Message(Messages.NoEnough)); }
        using (BusinessConnection Connection = BusinessConnectionHandler.Open(User, RunOption, BusinessConnectionId))
        {
            // BusinessConnectionHandler.SaveToJson serializes the loaded record, and its items
            // become the body of the exported object.
            using (Json WebJson = BusinessConnectionHandler.SaveToJson(User, RunOption, Connection, out ActionMessage Messages))
            {
                // The result has the shape {"BusinessConnections":[{...record fields...}]}: a
                // one-element array that wraps the record's JSON items.
                Json Source = new Json();
                JsonItem ConnectionItem = Source.Add("BusinessConnections", "");
                ConnectionItem.Type = DataType.JsonArray;
                ConnectionItem.Items = new JsonArray();
                JsonItem ConnectionItem1 = ConnectionItem.Items.Add("", "");
                ConnectionItem1.Type = DataType.JsonObject;
                ConnectionItem1.Items = WebJson.ToArray();

                // BaseUrl is passed twice to PortalPage.ShowJson, along with the request
                // parameters.
                return PortalPage.ShowJson(User, RunOption, Source.ToString(), Titles.Business, BaseUrl, BaseUrl, BaseDetail);
            }
        }
    }
    #endregion
}
