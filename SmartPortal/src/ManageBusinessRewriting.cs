/*
 * Serves the admin pages that manage a business's URL rewriting entries. Draw reads the action
 * from the request and dispatches to the list, grid, form, save, delete, refresh and export
 * handlers. Show builds a search form and a result area whose content is the grid compiled by
 * Search, then wraps them in a page with back, refresh and insert buttons. Insert and Edit share
 * RewritingForm, which posts to the save action, and Save persists the posted fields and returns
 * to the list. Delete shows a confirmation view and deletes only when called again with Confirm
 * set. Refresh replays stored rows into the rewriting collection held on the user's business, and
 * every handler builds its URLs from the shared BaseUrl field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;

using SmartPlatform;

public static class ManageBusinessRewriting
{
  /// <summary>
  /// Dispatches on the action that Code.GetActionType derives from the request parameters and
  /// BaseUrl. An empty action renders the full page, while "show" returns only the compiled grid,
  /// so the list area can be redrawn on its own. Any other action reaches the default branch, which
  /// needs a parsable BusinessRewritingId. For example, an edit request with BusinessRewritingId=12
  /// reaches Edit with Id 12, but an edit request without an id leaves the switch and gets the
  /// action-not-exists notice.
  /// </summary>
  public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
  {
    string Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
    switch (Action)
    {
      case "":
        return Show(User, RunOption, BaseDetail, BusinessId);
      case "show":
        return Search(User, RunOption, BaseDetail, BusinessId);
      case "insert":
        return Insert(User, RunOption, BaseDetail, BusinessId);
      case "save":
        return Save(User, RunOption, BaseDetail, BusinessId);
      case "refresh":
        return Refresh(User, RunOption, BaseDetail);
      case "import":
        return Import(User, RunOption, BaseDetail);
      default:
        int Id;

        // IsNull is checked before indexing, so a missing id becomes an empty string and then
        // fails the emptiness test instead of being parsed.
        string IdString = BaseDetail.IsNull("BusinessRewritingId") == false ? BaseDetail["BusinessRewritingId"].ToString() : "";
        if (string.IsNullOrEmpty(IdString) == false && int.TryParse(IdString, out Id))
        {
          // Only edit, delete and export act on a single record. Any other action that carries a
          // valid id gets the invalid-action message rather than the not-exists notice below.
          switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
          {
            case "edit":
              return Edit(User, RunOption, BaseDetail, BusinessId, Id);
            case "delete":
              return Delete(User, RunOption, BaseDetail, BusinessId, Id);
            case "export":
              return Export(User, RunOption, BaseDetail, Id);
          }
          return new ActionResult(User.Message(Messages.InvalidAction));
        }
        break;
    }
    // Reached when an unrecognised action arrives without a usable numeric id.
    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Ultra), User.Message(Messages.ActionNotExists));
  }
  /// <summary>
  /// Builds the landing page in three parts: a search form, a result division holding the grid
  /// already compiled by Search, and a page-links bar. The main division is compiled once and
  /// handed to UltraPage.ShowPage together with the buttons, so the first load shows the rows
  /// without a second request.
  /// </summary>
  private static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
  {
    using (AdvObjectItem Main = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.Script))
    {
      Main.Items = new AdvObjectItems();

      AdvObjectItem Form = Main.Items.Add("form", ComponentType.Form);
      Form.Items = new AdvObjectItems();
      Form.Action = User.CreateUrl(RunOption, BaseUrl);
      Form.Class.Append(PlatformClass.Form);

      AdvObjectItem Title = Form.Items.Add("RewritingTitle", ComponentType.TextBox);
      Title.Title = new AdvObjectPart(User.Title(Titles.Title));
      Title.AddAttribute(ItemAttribute.MaxLength, 6);

      AdvObjectItem Url = Form.Items.Add("RewritingUrl", ComponentType.TextBox);
      Url.Title = new AdvObjectPart(User.Title(Titles.Url));
      Url.AddAttribute(ItemAttribute.MaxLength, 6);

      AdvObjectItem SearchButton = Form.Items.Add("Search", ComponentType.Button, HtmlButtonType.Submit);
      SearchButton.Title = new AdvObjectPart(User.Title(Titles.Search));
      SearchButton.Action = new ActionResult("/search/");
      SearchButton.Class.Append(PlatformClass.Button);
      SearchButton.Class.Append(PlatformClass.Secondary);
      // The validation group value is the same as the name of the result division added below.
      SearchButton.AddAttribute(ItemAttribute.ValidationGroup, "List");

      AdvObjectItem ResultArea = Main.Items.Add("List", ComponentType.Division, HtmlDivisionType.Script);
      // The grid is produced here through the same method that Draw calls for the "show" action,
      // so both paths render identical columns.
      ResultArea.Value = Search(User, RunOption, BaseDetail, BusinessId);

      using (AdvObjectItem Buttons = new AdvObjectItem("PageLinks", ComponentType.Buttons))
      {
        Buttons.Items = new AdvObjectItems();

        AdvObjectItem Back = Buttons.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);

        // A _Source of "detail" (in any case) means the page was opened from the business detail
        // page, so Back returns there with the same BusinessId; any other value sends Back to the
        // business list.
        if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase) == true)
        {
          // The detail link is built from the parent of BaseUrl rather than from BaseUrl itself.
          Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/detail/?BusinessId=" + BusinessId.ToString());
        }
        else
        {
          Back.Action = User.CreateUrl(RunOption, "/admin/business/list/");
        }

        Back.Title = new AdvObjectPart(User.Title(Titles.Back));
        Back.Image = User.CreateIcon(RunOption, "/object/back.png");

        AdvObjectItem Refresh = Buttons.Items.Add("refresh", ComponentType.Button, HtmlButtonType.Button);
        Refresh.Action = User.CreateUrl(RunOption, BaseUrl, "/refresh/?BusinessId=" + BusinessId.ToString());
        Refresh.Title = new AdvObjectPart(User.Title(Titles.Refresh));
        Refresh.Image = User.CreateIcon(RunOption, "/object/Refresh.png");
        Refresh.AddAttribute(ItemAttribute.AccessType, Ultra_Type.Normal);

        AdvObjectItem Insert = Buttons.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Button);
        Insert.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/?BusinessId=" + BusinessId.ToString());
        Insert.Title = new AdvObjectPart(User.Title(Titles.AddNew));
        Insert.Image = User.CreateIcon(RunOption, "/object/Insert.png");
        // SetAccess ties this button to the Insert role. Insert repeats the same role check on the
        // server before it shows the form.
        Insert.SetAccess(User, RunOption, AccessRole.Insert);
        Insert.AddAttribute(ItemAttribute.AccessType, Ultra_Type.Manage);
        Insert.AddAttribute(ItemAttribute.HoverOpacity, 0.800);
        Insert.AddAttribute(ItemAttribute.HoverTransitionSeconds, 0.500);

        // The title is the localized ManageBusiness title, a colon, then the business title, e.g.
        // "<title>:Shop" when GetBusinessTitle returns "Shop".
        string PageTitle = User.Title(Titles.ManageBusiness) + ":" + Code.GetBusinessTitle(BusinessId);
        return UltraPage.ShowPage(User, RunOption, BaseUrl, PageTitle, ElementCompiler.Compile(User, RunOption, Main, RunOption.DrawOption, BaseDetail.GetList()), "Rewriting", "", "", Buttons, BaseDetail);
      }
    }
  }

  /// <summary>
  /// Builds and compiles a grid of every row returned by BusinessRewritingHandler.Loads, limited to
  /// Application.MaxRowCount rows. BusinessId is used only to build the per-row edit and delete
  /// links; it is not passed to Loads. Show calls this method for its result area, and Draw calls
  /// it directly for the "show" action.
  /// </summary>
  private static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
  {
    using (AdvObjectItem Main = new AdvObjectItem("Grid", ComponentType.Grid))
    {
      Main.Items = new AdvObjectItems();
      Main.AddAttribute(ItemAttribute.MaxRowCount, Application.MaxRowCount);
      Main.Data = BusinessRewritingHandler.Loads(User, RunOption);

      AdvObjectItem Row = Main.Items.Add("Row", ComponentType.Text);
      Row.Title = new AdvObjectPart(User.Title(Titles.RowHeader));
      // The bracketed text is a per-row placeholder, like [BusinessRewritingId] in the links
      // below, and not literal cell text.
      Row.Value = new ActionResult("[inc(_Index)]");
      Row.ItemWidth = 35;

      Row = Main.Items.Add("RewritingType", ComponentType.Text);
      Row.Title = new AdvObjectPart(User.Title(Titles.RewritingType));
      Row.ItemWidth = 100;

      Row = Main.Items.Add("RewritingName", ComponentType.Text);
      Row.Title = new AdvObjectPart(User.Title(Titles.Title));
      Row.ItemWidth = 100;

      Row = Main.Items.Add("RewritingUrl", ComponentType.Text);
      Row.Title = new AdvObjectPart(User.Title(Titles.Url));
      Row.ItemWidth = 300;

      Row = Main.Items.Add("RewritingValue", ComponentType.Text);
      Row.Title = new AdvObjectPart(User.Title(Titles.Value));
      Row.ItemWidth = 300;

      Row = Main.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Button);
      Row.ItemWidth = 35;
      // [BusinessRewritingId] stays a placeholder inside the URL so each row's link carries that
      // row's id. With BusinessId 5 and a row id of 12, the link ends in
      // /edit/?BusinessId=5&BusinessRewritingId=12, which Draw's default branch routes to Edit.
      Row.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?BusinessId=" + BusinessId.ToString() + "&BusinessRewritingId=[BusinessRewritingId]");
      Row.Title = new AdvObjectPart(User.Title(Titles.Edit));
      Row.Image = User.CreateIcon(RunOption, "/object/Edit.png");
      Row.AddAttribute(ItemAttribute.AccessType, Ultra_Type.Manage);
      Row.AddAttribute(ItemAttribute.HoverOpacity, 0.800);
      Row.AddAttribute(ItemAttribute.HoverTransitionSeconds, 0.500);
      // Edit uses the Update role and Delete below uses the Delete role, matching the checks at
      // the start of the Edit and Delete methods.
      Row.SetAccess(User, RunOption, AccessRole.Update);

      Row = Main.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Button);
      Row.ItemWidth = 35;
      Row.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?BusinessId=" + BusinessId.ToString() + "&BusinessRewritingId=[BusinessRewritingId]");
      Row.Title = new AdvObjectPart(User.Title(Titles.Delete));
      Row.Image = User.CreateIcon(RunOption, "/object/Delete.png");
      Row.AddAttribute(ItemAttribute.AccessType, Ultra_Type.Manage);
      Row.AddAttribute(ItemAttribute.HoverOpacity, 0.800);
      Row.AddAttribute(ItemAttribute.HoverTransitionSeconds, 0.500);
      Row.SetAccess(User, RunOption, AccessRole.Delete);

      return ElementCompiler.Compile(User, RunOption, Main, RunOption.DrawOption, BaseDetail.GetList());
    }
  }

  /// <summary>
  /// Builds a BusinessRewriting from all posted fields, then overwrites its BusinessId with the
  /// routed value, whatever the constructor read. On success it chains a success notice with
  /// navigation back to the list for that business. On failure the SqlResult is handed to the error
  /// notice so its details can be shown.
  /// </summary>
  private static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
  {
    using (BusinessRewriting Item = new BusinessRewriting(BaseDetail.GetList()))
    {
      Item.BusinessId = BusinessId;

      SqlResult Result = BusinessRewritingHandler.Save(User, RunOption, Item);
      if (Result.ResultType == ResultType.Successful)
      {
        return JavaScript.ShowNotice(User, LogType.Success, Titles.Ultra, Messages.UpdateSuccess).Append(JavaScript.ShowPage(BaseUrl + "/?BusinessId=" + BusinessId.ToString()));
      }
      else
      {
        return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Save, Result);
      }
    }
  }

  /// <summary>
  /// Renders the form used for both insert and edit from a JsonList of field values. Insert passes
  /// the request parameters and Edit passes the loaded row. Each field is prefilled only when the
  /// list holds a non-null value for it, so a new entry has an empty hidden BusinessRewritingId.
  /// BusinessId always comes from the argument, and the submit button posts to "/save/", which Draw
  /// routes to Save.
  /// </summary>
  private static ActionResult RewritingForm(AdvUser User, RunOption RunOption, JsonList BaseDetail, int BusinessId)
  {
    using (AdvObjectItem Main = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.Script))
    {
      Main.Items = new AdvObjectItems();
      Main.Class.Append("sp-page");

      AdvObjectItem Form = Main.Items.Add("Form", ComponentType.Form);
      Form.Items = new AdvObjectItems();
      Form.Action = User.CreateUrl(RunOption, BaseUrl);
      Form.Class.Append(PlatformClass.Form);

      AdvObjectItem BusinessRewritingIdItem = Form.Items.Add("BusinessRewritingId", ComponentType.Hidden);
      if (BaseDetail["BusinessRewritingId"] != null)
      {
        BusinessRewritingIdItem.Value = new ActionResult(BaseDetail["BusinessRewritingId"].ToString());
      }

      AdvObjectItem BusinessIdItem = Form.Items.Add("BusinessId", ComponentType.Hidden);
      BusinessIdItem.Value = new ActionResult(BusinessId.ToString());

      AdvObjectItem RewritingTypeItem = Form.Items.Add("RewritingType", ComponentType.Select);
      if (BaseDetail["RewritingType"] != null)
      {
        RewritingTypeItem.Value = new ActionResult(BaseDetail["RewritingType"].ToString());
      }
      RewritingTypeItem.Title = new AdvObjectPart(User.Title(Titles.RewritingType));
      // The select's options are generated from the BusinessRewritingType enum through
      // Code.ToData.
      RewritingTypeItem.Data = Code.ToData(User, RunOption, typeof(BusinessRewritingType));

      AdvObjectItem RewritingCodeItem = Form.Items.Add("RewritingCode", ComponentType.TextBox);
      if (BaseDetail["RewritingCode"] != null)
      {
        RewritingCodeItem.Value = new ActionResult(BaseDetail["RewritingCode"].ToString());
      }
      RewritingCodeItem.Title = new AdvObjectPart(User.Title(Titles.Code));

      AdvObjectItem RewritingNameItem = Form.Items.Add("RewritingName", ComponentType.TextBox);
      if (BaseDetail["RewritingName"] != null)
      {
        RewritingNameItem.Value = new ActionResult(BaseDetail["RewritingName"].ToString());
      }
      RewritingNameItem.Title = new AdvObjectPart(User.Title(Titles.Name));
      // Name, URL and value are marked required; type and code are not.
      RewritingNameItem.ItemIsRequired = true;

      AdvObjectItem RewritingUrlItem = Form.Items.Add("RewritingUrl", ComponentType.TextBox);
      if (BaseDetail["RewritingUrl"] != null)
      {
        RewritingUrlItem.Value = new ActionResult(BaseDetail["RewritingUrl"].ToString());
      }
      RewritingUrlItem.Title = new AdvObjectPart(User.Title(Titles.Url));
      RewritingUrlItem.Class.Append("sp-html");
      RewritingUrlItem.ItemIsRequired = true;

      AdvObjectItem RewritingValueItem = Form.Items.Add("RewritingValue", ComponentType.TextBox);
      if (BaseDetail["RewritingValue"] != null)
      {
        RewritingValueItem.Value = new ActionResult(BaseDetail["RewritingValue"].ToString());
      }
      RewritingValueItem.Title = new AdvObjectPart(User.Title(Titles.Value));
      RewritingValueItem.Class.Append("sp-html");
      RewritingValueItem.ItemIsRequired = true;

      AdvObjectItem Buttons = Form.Items.Add("Buttons", ComponentType.ButtonGroup);
      Buttons.Items = new AdvObjectItems();

      AdvObjectItem Save = Buttons.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
      Save.Title = new AdvObjectPart(User.Title(Titles.Submit));
      Save.Class.Append(PlatformClass.Button);
      Save.Class.Append(PlatformClass.Primary);
      Save.Action = new ActionResult("/save/");
      Save.AddAttribute(ItemAttribute.AccessType, Ultra_Type.Normal);
      // The validation group names the Message division added after the button group.
      Save.AddAttribute(ItemAttribute.ValidationGroup, "Message");

      AdvObjectItem Message = Form.Items.Add("Message", ComponentType.Division);

      // The field list itself is passed to the compiler as its data here, not the Parameters
      // object used by the other methods.
      return ElementCompiler.Compile(User, RunOption, Main, RunOption.DrawOption, BaseDetail);
    }
  }

  /// <summary>
  /// Users without the Insert role get the access page, pointing at the insert URL. Otherwise the
  /// form is shown, prefilled only from request parameters, with a Back button that returns to
  /// BaseUrl without a BusinessId query.
  /// </summary>
  private static ActionResult Insert(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
  {
    if (RunOption.CheckAccess(User, AccessRole.Insert) == false)
    {
      return UltraPage.ShowAccess(User, RunOption, PlatformObject.Rewriting, Titles.Update, Messages.InsertAccessDeny, BaseUrl, BaseUrl + "/insert/", BaseDetail);
    }
    using (AdvObjectItem Buttons = new AdvObjectItem("PageLinks", ComponentType.Buttons))
    {
      Buttons.Items = new AdvObjectItems();
      AdvObjectItem Back = Buttons.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
      Back.Action = User.CreateUrl(RunOption, BaseUrl);
      Back.Title = new AdvObjectPart(User.Title(Titles.Back));
      Back.Image = User.CreateIcon(RunOption, "/object/back.png");
      return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.ManageBusiness), RewritingForm(User, RunOption, BaseDetail.GetList(), BusinessId), "", "", "", Buttons, BaseDetail);
    }
  }

  /// <summary>
  /// Requires the Update role, loads the record by id and fills the form from the current row
  /// through RowToDetail. When Read finds no row, a warning notice is returned instead of a page.
  /// The reader is disposed only after the form has been compiled inside the using block.
  /// </summary>
  private static ActionResult Edit(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId, int BusinessRewritingId)
  {
    if (RunOption.CheckAccess(User, AccessRole.Update) == false)
    {
      return UltraPage.ShowAccess(User, RunOption, PlatformObject.Rewriting, Titles.Update, Messages.AccessDeny, BaseUrl, BaseUrl + "/edit/", BaseDetail);
    }

    using (AdvData Item = BusinessRewritingHandler.Load(User, RunOption, BusinessRewritingId))
    {
      if (Item.Read())
      {
        using (AdvObjectItem Buttons = new AdvObjectItem("PageLinks", ComponentType.Buttons))
        {
          Buttons.Items = new AdvObjectItems();
          AdvObjectItem Back = Buttons.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
          Back.Action = User.CreateUrl(RunOption, BaseUrl);
          Back.Title = new AdvObjectPart(User.Title(Titles.Back));
          Back.Image = User.CreateIcon(RunOption, "/object/back.png");
          return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.ManageBusiness), RewritingForm(User, RunOption, Item.RowToDetail(), BusinessId), "", "", "", Buttons, BaseDetail);
        }
      }
      else
      {
        return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Edit), User.Message(Messages.NoRecord));
      }
    }
  }

  /// <summary>
  /// Two-step delete driven by the Confirm parameter, behind a Delete role check. Without Confirm,
  /// it renders the record's fields and a Delete button whose link repeats this request with
  /// Confirm=true; if Open returns null, an item-not-found error is rendered instead. With Confirm,
  /// CheckBoolean decides the outcome: true deletes, and any other value returns the
  /// confirm-missing message.
  /// </summary>
  private static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId, int BusinessRewritingId)
  {
    if (RunOption.CheckAccess(User, AccessRole.Delete) == false)
    {
      return UltraPage.ShowAccess(User, RunOption, PlatformObject.Rewriting, Titles.Update, Messages.DeleteAccessDeny, BaseUrl, BaseUrl + "/delete/", BaseDetail);
    }

    if (BaseDetail.IsNull("Confirm") == true)
    {
      using (AdvObjectItem Main = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.Script))
      {
        using (BusinessRewriting Item = BusinessRewritingHandler.Open(User, RunOption, BusinessRewritingId))
        {
          Main.Items = new AdvObjectItems();

          if (Item != null)
          {
            AdvObjectItem Data = Main.Items.Add("PageData", ComponentType.Data);
            Data.Items = new AdvObjectItems();

            AdvObjectItem RewritingCode = Data.Items.Add("RewritingCode", ComponentType.Text);
            RewritingCode.Value = new ActionResult(Item.RewritingCode);
            RewritingCode.Title = new AdvObjectPart(User.Title(Titles.Code));

            AdvObjectItem RewritingName = Data.Items.Add("RewritingName", ComponentType.Text);
            RewritingName.Value = new ActionResult(Item.RewritingName);
            RewritingName.Title = new AdvObjectPart(User.Title(Titles.Name));
            RewritingName.ItemIsRequired = true;

            AdvObjectItem RewritingUrl = Data.Items.Add("RewritingUrl", ComponentType.Text);
            RewritingUrl.Value = new ActionResult(Item.RewritingUrl);
            RewritingUrl.Title = new AdvObjectPart(User.Title(Titles.Url));
            RewritingUrl.Class.Append("sp-html");
            RewritingUrl.ItemIsRequired = true;

            AdvObjectItem RewritingValue = Data.Items.Add("RewritingValue", ComponentType.Text);
            RewritingValue.Value = new ActionResult(Item.RewritingValue);
            RewritingValue.Title = new AdvObjectPart(User.Title(Titles.Value));
            RewritingValue.Class.Append("sp-html");
            RewritingValue.ItemIsRequired = true;

            AdvObjectItem Delete = Data.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Button);
            Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Delete.Class.Append(PlatformClass.Button);
            Delete.Class.Append(PlatformClass.Danger);
            // Adding Confirm=true is what makes the second call take the delete branch rather than
            // render this view again.
            Delete.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?BusinessId=" + BusinessId.ToString() + "&BusinessRewritingId=" + BusinessRewritingId.ToString() + "&Confirm=true");
            Delete.AddAttribute(ItemAttribute.AccessType, Ultra_Type.Manage);
            Delete.AddAttribute(ItemAttribute.HoverOpacity, 0.600);
            Delete.AddAttribute(ItemAttribute.HoverTransitionSeconds, 0.600);

            AdvObjectItem Message = Data.Items.Add("Message", ComponentType.Division);
          }
          else
          {
            AdvObjectItem Error = Main.Items.Add("PageError", ComponentType.Division);
            Error.Items = new AdvObjectItems();
            AdvObjectItem Er = Error.Items.Add("Error", SystemElementType.Error);
            Er.Title = new AdvObjectPart(User.Message(Messages.ItemNotFound));
          }
          return ElementCompiler.Compile(User, RunOption, Main, RunOption.DrawOption, BaseDetail.GetList());
        }
      }
    }
    else if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()) == true)
    {
      SqlResult Result = BusinessRewritingHandler.Delete(User, RunOption, BusinessRewritingId);

      if (Result.ResultType == ResultType.Successful)
      {
        // The success message and the navigation script are joined into one result string.
        return new ActionResult(User.Message(Messages.DeleteSuccess) + JavaScript.ShowPage(BaseUrl + "/?BusinessId=" + BusinessId.ToString()));
      }
      else
      {
        return new ActionResult(User.Message(Messages.DeleteError));
      }
    }
    else
    {
      return new ActionResult(User.Message(Messages.ConfirmNotExits));
    }
  }

  /// <summary>
  /// Synchronizes the rewriting collection on the user's business with every stored row and creates
  /// the collection on first use. Rows whose Deleted column reads "false" in any case are added or
  /// replaced; any other value removes the entry keyed by that row's RewritingUrl. For example,
  /// three live rows and one deleted row yield "Total 3 Deleted 1". Entries already in the
  /// collection that match no row are left as they are.
  /// </summary>
  private static ActionResult Refresh(AdvUser User, RunOption RunOption, Parameters BaseDetail)
  {

    using (AdvData Items = BusinessRewritingHandler.Loads(User, RunOption))
    {
      if (User.Business(RunOption).Rewriting == null)
      {
        User.Business(RunOption).Rewriting = new BusinessRewritings();
      }

      int TotalRewriting = 0;
      int TotalDelete = 0;

      while (Items.Read())
      {
        if (string.Equals(Items["Deleted"].ToString(), "false", StringComparison.OrdinalIgnoreCase) == true)
        {
          User.Business(RunOption).Rewriting.AddReplace(new BusinessRewriting(Items.RowToDetail()));
          TotalRewriting++;
        }
        else
        {
          User.Business(RunOption).Rewriting.Remove(Items["RewritingUrl"].ToString());
          TotalDelete++;
        }
      }
      return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Ultra), "Total " + TotalRewriting.ToString() + " Deleted " + TotalDelete.ToString());
    }
  }

  /// <summary>
  /// Loads one record, passing its id as a string, and serializes it with SaveToJson. The result is
  /// placed as the only object inside a "businessRewriting" array, and that JSON is shown through
  /// PortalPage.ShowJson with BaseUrl for the page links.
  /// </summary>
  private static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessRewritingId)
  {
    using (BusinessRewriting Rewriting = BusinessRewritingHandler.LoadById(User, RunOption, BusinessRewritingId.ToString()))
    {
      ActionMessage Message;
      using (Json RewritingJson = BusinessRewritingHandler.SaveToJson(User, RunOption, Rewriting, out Message))
      {
        Json ExportJson = new Json();
        JsonItem RootItem = ExportJson.Add("businessRewriting", "");
        RootItem.Type = DataType.Array;
        RootItem.Items = new JsonArray();
        // The array element has an empty name because array members are positional.
        JsonItem RowItem = RootItem.Items.Add("", "");
        RowItem.Type = DataType.Object;
        RowItem.Items = RewritingJson.ToArray();

        if (ExportJson != null)
        {
          return PortalPage.ShowJson(User, RunOption, ExportJson.ToString(), Titles.Export, BaseUrl, BaseUrl, BaseDetail);
        }
        else
        {
          return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Failed, "ExportBusinessRewriting", "Can not Find Object");
        }
      }
    }
  }

  private static ActionResult Import(AdvUser User, RunOption RunOption, Parameters BaseDetail)
  {
    return new ActionResult(User.Message(Messages.ToDo));
  }

  /// <summary>
  /// Root path for every URL this class builds, and the base that GetActionType uses to read the
  /// action.
  /// </summary>
  private static string BaseUrl = "/admin/business/rewriting/";
}
